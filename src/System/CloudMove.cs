/*
 * Pushes a cloud once along its forward axis and gives it a random size and spin, then rotates it
 * each frame and destroys it once its world x reaches endPosition.
 */
using UnityEngine;

namespace CymeRo.System
{
    [AddComponentMenu("CymeRo/System/Cloud Move")]
    public class CloudMove : MonoBehaviour
    {
        /// <summary>
        /// CloudSpawner sets speed and endPosition before this component's Start runs, which is
        /// when speed is read.
        /// </summary>
        [HideInInspector] public float speed;

        [HideInInspector] public float endPosition;

        private float angleTurn;

        [Tooltip("Масса")] public Rigidbody thisRigidbody;

        private void Start()
        {
            //Добавление силы для движения облака
            thisRigidbody.AddForce(transform.forward * speed * 1000);

            //Установка случайного размера облака
            var newScale = new Vector3();
            // Integer range, so the width is 5 to 49, and height and depth each vary from it by up
            // to 25 percent.
            var size = Random.Range(5, 50);
            newScale.x = size;
            newScale.y = size * Random.Range(0.75f, 1.25f);
            newScale.z = size * Random.Range(0.75f, 1.25f);
            transform.localScale = newScale;

            //Установка случайного угла вращения
            var side = Random.Range(-1, 1);
            // Integer Range(-1, 1) yields -1 or 0, and mapping 0 to 1 makes the spin direction
            // plus or minus 1.
            if (side == 0) side = 1;

            // Degrees per frame about the local z axis, so the spin speed depends on frame rate.
            angleTurn = Random.Range(0f, 1f) * side;
        }

        private void Update()
        {
            CheckPosition();
        }

        private void CheckPosition()
        {
            //Поворот облака
            transform.Rotate(0, 0, angleTurn);

            //Проверка пройденого расстояния
            if (transform.position.x >= endPosition)
            {
                //Уничтожние, если оно больше завершающего положения
                Destroy(gameObject);
            }
        }
    }
}
