/*
 * Moves a bag between a local start point and an end object's world position. Start and HideBag
 * reset it, PutBag snaps it to the end, and JumpBag animates there.
 */
using DG.Tweening;
using UnityEngine;

namespace Mafia.App.Gameplay.View.Workplaces
{
    public class ShopBagHelper : MonoBehaviour
    {
       [SerializeField] private GameObject endPoint;
       [SerializeField] private FloorView _floorView;
       [SerializeField] private Vector3 startPoint;

       private void Start()
       {
		    transform.localPosition = startPoint;

       }

       public void HideBag()
       {
           transform.localPosition = startPoint;
       }
       public Sequence JumpBag()
       {
           // A single hop of height 2 lasting half a second; the tween is returned so callers can
           // chain or await it.
           return transform.DOJump(endPoint.transform.position, 2, 1, 0.5f);
       }
       public void PutBag()
       {
           transform.position = endPoint.transform.position;
       }
    }
}
