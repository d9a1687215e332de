/*
 * Spawns clouds at random intervals from a point that wanders within set limits, giving every
 * cloud the same speed and end x position. Start rolls the speed and applies it to clouds already
 * under cloudsParent before switching them on. Update counts down and calls SpawnCloud, which
 * moves the spawner and instantiates the prefab at the spawner's position and rotation.
 */
using UnityEngine;

namespace CymeRo.System
{
    [AddComponentMenu("CymeRo/System/Cloud Spawner")]
    public class CloudSpawner : MonoBehaviour
    {
        [Tooltip("Префаб облака")] public GameObject cloudPrefab;

        [Tooltip("Лимит скорости облаков (x - минимальная, y - максимальная)")]
        public Vector2 limitSpeedClouds;

        /// <summary>
        /// Rolled once in Start, so every cloud of this spawner moves at the same speed.
        /// </summary>
        private float speedClouds;

        [Tooltip("Хранилище облаков")] public Transform cloudsParent;

        //Спавн
        [Header("Настройки спавна")]
        [Tooltip("Частота появления облаков (x - минимальная, y - максимальная)")]
        public Vector2 rateSpawn;

        /// <summary>
        /// Starts at zero, so the first cloud spawns on the first Update.
        /// </summary>
        private float timerSpawn;

        [Tooltip("Лимит стартовых координат")] public Vector2 limitStartPosition;

        [Tooltip("Лимит высоты")] public Vector2 limitHeight;

        [Tooltip("Разброс стртовой позиции (x - минимальный, y - максимальный)")]
        public Vector2 spreadStartPosition;

        [Tooltip("Конец движения облаков")] public float endPosition;

        private void Start()
        {
            //Получение скорости облаков
            speedClouds = Random.Range(limitSpeedClouds.x, limitSpeedClouds.y);

            //Всем облакам раная скорость
            for (int i = 0; i < cloudsParent.childCount; i++)
            {
                // Each preplaced child must carry CloudMove, and it is switched on only after its
                // values are set, so its Start sees them.
                var cloud = cloudsParent.GetChild(i).GetComponent<CloudMove>();
                cloud.speed = speedClouds;
                cloud.endPosition = endPosition;
                cloudsParent.transform.GetChild(i).gameObject.SetActive(true);
            }
        }

        private void Update()
        {
            if (timerSpawn <= 0)
            {
                //Спавн облаков
                SpawnCloud();
                timerSpawn = Random.Range(rateSpawn.x, rateSpawn.y);
            }
            else
                timerSpawn -= Time.deltaTime;
        }

        /// <summary>
        /// Создание облака
        /// </summary>
        private void SpawnCloud()
        {
            //Установка случайной позиции на основе настроек случайной позиции
            var newPosition = transform.position;
            var side = Random.Range(-1, 1);
            // Integer Range(-1, 1) yields -1 or 0, and mapping 0 to 1 gives an even choice of
            // direction.
            if (side == 0) side = 1;
            var spread = Random.Range(spreadStartPosition.x, spreadStartPosition.y) * side;
            newPosition.z += spread;
            // Integer range, so the height shift is -5 to 4.
            newPosition.y += Random.Range(-5, 5);

            //Ограничение случайная позиции
            if (newPosition.z < limitStartPosition.x)
                newPosition.z = limitStartPosition.x;
            // The x component is the minimum and y the maximum. For example, z 10 with spread 4
            // and side -1 gives 6, which is raised to 8 if limitStartPosition is (8, 20).
            if (newPosition.z > limitStartPosition.y)
                newPosition.z = limitStartPosition.y;
            if (newPosition.y < limitHeight.x)
                newPosition.y = limitHeight.x;
            if (newPosition.y > limitHeight.y)
                newPosition.y = limitHeight.y;

            // The spawner itself moves, so each offset builds on the last spawn point and the
            // point follows a clamped random walk.
            transform.position = newPosition;

            //Создание облака
            var newCloud = Instantiate(cloudPrefab);
            //Проставление родителя
            newCloud.transform.parent = cloudsParent;
            //Установка позиции
            newCloud.transform.position = transform.position;
            //Установка вращения
            newCloud.transform.rotation = transform.rotation;
            //Получение компонента движения
            var move = newCloud.GetComponent<CloudMove>();
            //Установка скорости
            move.speed = speedClouds;
            //Установка позиции конца
            move.endPosition = endPosition;
        }
    }
}
