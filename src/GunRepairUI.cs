/*
 * Holds the Image whose fillAmount Gun sets to the repair progress, from 0 to 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class GunRepairUI : MonoBehaviour
{
    public Image meter;
}
