/*
 * At start, switches on one child of this object, picked at random.
 */
using UnityEngine;

namespace CymeRo.System
{
    [AddComponentMenu("CymeRo/System/Child Random Select")]
    public class ChildRandomSelect : MonoBehaviour
    {
        private void Start()
        {
            // Integer Range excludes the upper bound.
            var selectObj = Random.Range(0, transform.childCount);
            transform.GetChild(selectObj).gameObject.SetActive(true);
        }
    }
}
