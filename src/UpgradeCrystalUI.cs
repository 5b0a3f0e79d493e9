/*
 * Displays an upgrade crystal count as plain number text when told.
 */
using UnityEngine;
using TMPro;

public class UpgradeCrystalUI : MonoBehaviour
{
    public TextMeshProUGUI countTextMesh;

    public void UpdateCount(int count)
    {
        countTextMesh.text = count.ToString();
    }

}
