// Stand-ins for the Asset Store packages that the scripts call: TextMesh Pro (TMPro) text fields,
// Scivolo's SimpleCharacterController (walking is the package's own; the start's `move` stands in
// for it), CMF's ThirdPersonCameraController and Xamin's radial menu (CircleSelector, Button).
using UnityEngine;
using UnityEngine.Events;

namespace TMPro
{
    public class TMP_InputField : MonoBehaviour
    {
        public string text = "";
    }

    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text = "";
    }
}

namespace MenteBacata.ScivoloCharacterControllerDemo
{
    public class SimpleCharacterController : MonoBehaviour { }
}

namespace CMF
{
    public class ThirdPersonCameraController : MonoBehaviour
    {
        public float cameraSpeed = 250;
    }
}

namespace Xamin
{
    /// <summary>A radial menu: its buttons show while it is open.</summary>
    public class CircleSelector : MonoBehaviour
    {
        public GameObject[] Buttons = new GameObject[0];

        public void Open() => SetButtons(true);
        public void Close() => SetButtons(false);

        void SetButtons(bool shown)
        {
            foreach (GameObject b in Buttons) b.SetActive(shown);
        }
    }

    public class Button : MonoBehaviour
    {
        public UnityEvent action = new UnityEvent();
    }
}
