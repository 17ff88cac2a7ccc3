/*
 * Sub panel that has only the shared open and close behavior.
 */
using UnityEngine;

public class ResultMainSubPanel : SubPanelBase
{
}
