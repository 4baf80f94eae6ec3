/*
 * Keeps at most one full-screen blocker alive. Show instantiates a Resources prefab under the
 * object tagged Canvas and puts it above its siblings, unless one already exists. Remove destroys
 * it, optionally after a delay, and frees the slot. The check on current uses Unity's
 * destroyed-object test, so a blocker destroyed with its scene counts as gone.
 */
using UnityEngine;

public static class BlockLayer
{
    static GameObject current;

    // a full-screen blocker over the Canvas, one at a time
    public static void Show(string prefabName)
    {
        if (current)
        {
            return;
        }
        // This needs the named prefab in Resources and an object tagged Canvas in the scene.
        current = Object.Instantiate(Resources.Load<GameObject>(prefabName));
        current.transform.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        current.transform.localScale = Vector3.one;
        current.transform.localPosition = Vector3.zero;
        // As the last sibling it draws over the rest of the canvas and catches taps first.
        current.transform.SetAsLastSibling();
    }

    public static void Remove(float delay = 0)
    {
        if (current)
        {
            Object.Destroy(current, delay);
            // The slot is cleared at once even with a delay, so a Show during that delay makes a
            // new blocker while the old one is still on screen.
            current = null;
        }
    }
}
