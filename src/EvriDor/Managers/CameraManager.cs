using UnityEngine;

namespace EvriDor.Managers
{
    /// <summary>
    /// Keeps the main camera and the place where it stood when the game started.
    /// </summary>
    public class CameraManager : WSingleton<CameraManager>
    {
        public GameObject mainCamGo;

        private Vector3 startPosition;
        private Quaternion startRotation;

        private CameraManager()
        {
        }

        public override void OnSingletonInit()
        {
            base.OnSingletonInit();
            mainCamGo = Camera.main.gameObject;
            startPosition = mainCamGo.transform.position;
            startRotation = mainCamGo.transform.rotation;
        }

        public void InitCamera()
        {
            mainCamGo.transform.position = startPosition;
            mainCamGo.transform.rotation = startRotation;
        }
    }
}
