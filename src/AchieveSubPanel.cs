/*
 * Declares a sub-panel that adds nothing to SubPanelBase.
 */
using UnityEngine;

public class AchieveSubPanel : SubPanelBase {

}
