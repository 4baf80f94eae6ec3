// Stand-in for the vendor's native SDK (iOS / Android side): the system alert dialog.
using UnityEngine;

public class InternalSDK
{
    public void popAlertDialog(string text)
    {
        EngineHost.Output?.Invoke("alert: " + text);
    }
}
