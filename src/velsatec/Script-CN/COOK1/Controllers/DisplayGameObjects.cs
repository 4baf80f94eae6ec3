/*
 * Finds an object's place among its parent's children by scanning them in order, and returns -1
 * when none matches.
 */
using UnityEngine;

public static class DisplayGameObjects
{
    public static int GetIndexInParent(GameObject go)
    {
        Transform parent = go.transform.parent;
        for (int i = 0; i < parent.childCount; i++)
        {
            if (parent.GetChild(i) == go.transform)
            {
                return i;
            }
        }
        return -1;
    }
}
