// Stand-in for the sign-in SDK (Xsolla.Login, Xsolla.Demo): the sign-in page hands a login on; the demo widgets hold their events and values.
using UnityEngine;
using UnityEngine.Events;

namespace Xsolla.Login
{
    public class XsollaLogin : MonoBehaviour
    {
        public UnityEvent<string> onLogin = new UnityEvent<string>();
        public void SignIn(string login) => onLogin.Invoke(login ?? "");
    }
}

namespace Xsolla.Demo
{
    public class SimpleButton : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class UserProfileEntryInputFieldEditor : MonoBehaviour
    {
        public string value;
        public void OnEndEdit(string value) => this.value = value;
    }
}
