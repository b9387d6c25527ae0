/*
 * Holds the score and name labels of one ranking row.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelRankedItem : MonoBehaviour
{
    public Text DesScore;
    public Text DesName;
}
