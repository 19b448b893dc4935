/*
 * Makes child widgets of the attached UIPanel rerun their Update once in Start, after a
 * pixel-perfect refresh, and once more on the first LateUpdate where loading passes 50 percent.
 */
using UnityEngine;

public class GUIRefresh : MonoBehaviour
{
    private UIPanel panel;
    private bool updated = false;
    // Use this for initialization
    void Start()
    {
        panel = gameObject.GetComponent<UIPanel>();
        retinaProUtil.sharedInstance.refreshAllWidgetsPixelPerfect(gameObject);
        UpdatePanel();
    }

    // Update is called once per frame
    void LateUpdate()
    {
        if(PatternSystem.instance.GetLoadingPercent() > 50 && !updated)
        {
            UpdatePanel();
            updated = true;
        }
    }

    private void UpdatePanel()
    {
        if(panel != null)
        {
            // Children without an Update method are ignored, and nothing is sent when no UIPanel
            // is attached.
            panel.BroadcastMessage("Update", SendMessageOptions.DontRequireReceiver);
        }
    }

}
