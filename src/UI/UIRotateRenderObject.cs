/*
 * Spins its object about the Y axis at speedRotate degrees per second, scaled by Time.deltaTime so
 * frame rate does not matter. SetDummy re-skins the dummy unit by setting its race and type
 * numbers and then calling SetupUnit.
 */
using CymeRo.System;
using UnityEngine;

namespace CymeRo.UI
{
    /// <summary>
    /// Манекен в меню: выбранный юнит, вращается
    /// </summary>
    [AddComponentMenu("CymeRo/UI/Rotate Render Object")]
    public class UIRotateRenderObject : MonoBehaviour
    {
        [Tooltip("Манекен")] public Unit unitDummy;
        [Tooltip("Скорость вращения, град/с")] public float speedRotate = 30;

        void Update()
        {
            transform.Rotate(0, speedRotate * Time.deltaTime, 0);
        }

        public void SetDummy(int numberRace, int numberUnitType)
        {
            unitDummy.numberUnitRace = numberRace;
            unitDummy.numberUnitType = numberUnitType;
            unitDummy.SetupUnit();
        }
    }
}
