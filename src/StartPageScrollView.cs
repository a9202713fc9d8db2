/*
 * Sets up the start page as two horizontal pages at normalized positions 0 and 1 for the snapping
 * scroll view.
 */
using UnityEngine;
using EvriDor.Managers;
using System.Collections.Generic;
using UnityEngine.UI;

public class StartPageScrollView : ScrollViewManager
{
	// Setup Start Page information for PageListPer
  public override void SetPageInfo()
  {
    pageListHori = new List<float> { 0f, 1f };
    pageListVert = null;
    isHor = true;
  }

}
