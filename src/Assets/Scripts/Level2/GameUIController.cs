/*
 * Level 2 UI controller that adds nothing beyond the base class's Awake setup.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Level2
{
    public class GameUIController : BaseGameUIController
    {
        protected override void Awake()
        {
            base.Awake();
        }

    }
}
