using UnityEngine;

namespace CymeRo.Controller
{
    /// <summary>
    /// Камера боя игрока: движение по осям ввода с чувствительностью и прокруткой пользователя
    /// </summary>
    [AddComponentMenu("CymeRo/Controller/Camera Controller")]
    public class CameraController : MonoBehaviour
    {
        [HideInInspector] public bool enteringUI;
        [Tooltip("Скорость движения")] public float speedMove = 20;
        GameManager gameManager;

        void Start()
        {
            gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        }

        /// <summary>
        /// Движение по земле осями и вдоль взгляда колесом, пока курсор не над UI
        /// </summary>
        void Update()
        {
            if (enteringUI) return;
            Vector2 sensitivity = gameManager.thisUser.GetCameraSensitivity();
            // Forward and right of the camera flattened onto the ground plane.
            Vector3 forward = transform.forward;
            forward.y = 0;
            forward = forward.normalized;
            Vector3 right = Vector3.Cross(Vector3.up, forward);
            transform.position += (right * Input.GetAxis("Horizontal") * sensitivity.x + forward * Input.GetAxis("Vertical") * sensitivity.y) * speedMove * Time.deltaTime;
            transform.position += transform.forward * Input.GetAxis("Mouse ScrollWheel") * gameManager.thisUser.GetCameraScroll() * speedMove;
        }
    }
}
