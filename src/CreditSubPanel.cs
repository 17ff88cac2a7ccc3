/*
 * Declares another sub-panel that adds nothing to SubPanelBase.
 */
using UnityEngine;

public class CreditSubPanel : SubPanelBase {

}
