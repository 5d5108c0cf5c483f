// Stand-in for UnityEngine.UI.GraphicRaycaster: during a click's press it finds the pressed object when
// that is a UI object (one without a Collider2D).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GraphicRaycaster : UIBehaviour
    {
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var target = Input.PressedTarget;
            if (target == null || target.GetComponent<Collider2D>() != null) return;
            resultAppendList.Add(new RaycastResult());
        }
    }
}
