/*
 * Snaps a ScrollRect to the nearest of a set of page positions after each drag and shows left or
 * right arrow objects to match. Subclasses supply the normalized page positions in SetPageInfo,
 * which Start calls before anything else. They may also move the content at start or from buttons
 * through the other virtual hooks. While no drag is active, Update eases the scroll position
 * toward the chosen page every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace EvriDor.Managers
{
    public class ScrollViewManager : MonoBehaviour, IBeginDragHandler, IEndDragHandler
    {
        protected ScrollRect rect;
        protected float targethorizontal;
        protected float targetvertical;
        protected List<float> pageListHori = new List<float>();
        protected List<float> pageListVert = new List<float>();

        private float smoothing = 4f;

        protected bool isHor = true;

        /// <summary>
        /// Starts true, so Update does not move the content until the first drag has ended.
        /// </summary>
        private bool isDrag = true;

        private GameObject toLeft;
        private GameObject toRight;

        // Use this for initialization
        void Start()
        {
            SetPageInfo();
            isDrag = true;
            rect = transform.GetComponent<ScrollRect>();
            // The arrow objects are looked up by name in the scene, and both drag handlers need
            // both of them to exist.
            toLeft = GameObject.Find("toLeft");
            toRight = GameObject.Find("toRight");
            MoveContentPosAtStart();
        }

        public virtual void MoveContentPosAtStart()
        {
        }

        public virtual void MoveContentPosWithLeftBtn()
        {
        }

        public virtual void MoveContentPosWithRigthBtn()
        {
        }

        // Update is called once per frame
        void Update()
        {
            if (!isDrag)
            {
                // when mouse is not pressed, change to the target level position
                if (isHor)
                {
                    // Lerp with t = deltaTime × 4 closes a fixed share of the gap each frame,
                    // about 6.7% at 60 fps, so the position settles toward the target without
                    // overshooting.
                    rect.horizontalNormalizedPosition = Mathf.Lerp(rect.horizontalNormalizedPosition, targethorizontal,
                        Time.deltaTime * smoothing);
                }
                else
                {
                    rect.verticalNormalizedPosition = Mathf.Lerp(rect.verticalNormalizedPosition, targetvertical,
                        Time.deltaTime * smoothing);
                }
            }
        }

        // Setup level mode information for PageListPer
        public virtual void SetPageInfo()
        {
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            // when drag, the scrollview can move
            isDrag = true;
            // Both arrows are hidden while dragging, and OnEndDrag shows one of them again.
            toLeft.SetActive(false);
            toRight.SetActive(false);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            // when finish drag, reset the scrollview position
            isDrag = false;
            // Picks the page nearest the release position, which needs at least one page in the
            // list; ties keep the lower index. With pages {0, 1}, releasing at 0.3 targets 0 and
            // releasing at 0.7 targets 1.
            int index = 0;
            if (isHor)
            {
                float posX = rect.horizontalNormalizedPosition;
                float offset = Mathf.Abs(pageListHori[index] - posX);
                for (int i = 1; i < pageListHori.Count; i++)
                {
                    float temp = Mathf.Abs(pageListHori[i] - posX);
                    if (temp < offset)
                    {
                        index = i;
                        offset = temp;
                    }
                }

                targethorizontal = pageListHori[index];
            }
            else
            {
                float posY = rect.verticalNormalizedPosition;
                float offset = Mathf.Abs(pageListVert[index] - posY);
                for (int i = 0; i < pageListVert.Count; i++)
                {
                    float temp = Mathf.Abs(pageListVert[i] - posY);
                    if (temp < offset)
                    {
                        index = i;
                        offset = temp;
                    }
                }

                targetvertical = pageListVert[index];
            }
            // On the first page only the right arrow returns; on any other page only the left
            // arrow does.
            if (index == 0)
            {
                toRight.SetActive(true);
            }
            else
            {
                toLeft.SetActive(true);
            }
        }

        public int GetCurrPosIndex()
        {
            // Compares the target exactly, which matches because targets are copied from the page
            // lists; when nothing matches, the result is 0.
            int index = 0;
            if (isHor)
            {
                for (int i = 0; i < pageListHori.Count; i++)
                {
                    if (pageListHori[i] == targethorizontal)
                    {
                        return i;
                    }
                }
            }
            else
            {
                for (int i = 0; i < pageListVert.Count; i++)
                {
                    if (pageListVert[i] == targetvertical)
                    {
                        return i;
                    }
                }
            }

            return index;
        }
    }
}
