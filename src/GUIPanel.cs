/*
 * Panel base that lets subclasses close themselves through the GUI manager.
 */
using System;
using UnityEngine;


[Serializable]
public class GUIPanel : GUIPanelBase
{
	protected void CloseSelf()
	{
		GUIManagerEx.Instance.Close(this);
	}
}
