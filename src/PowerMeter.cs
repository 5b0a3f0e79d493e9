/*
 * Draws the energy meter, score and combo from GameManager every frame, and swaps the power icon
 * for a no-power display when an OutOfPower message flags it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using com.ootii.Messages;

public class PowerMeter : MonoBehaviour
{
    [SerializeField] private Image meterImage;
    [SerializeField] private TextMeshProUGUI scoreTextMesh;
    [SerializeField] private TextMeshProUGUI comboTextMesh;

    [SerializeField] private Image powerIcon;
    [SerializeField] private GameObject noPowerGroup;
    [SerializeField] private Image noPowerMeter;

    [SerializeField] private Color defaultMeterColor;
    [SerializeField] private Color noPowerMeterColor;

    private void OnEnable()
    {
        MessageDispatcher.AddListener(Messages.OutOfPower, OnOutOfPower);
    }

    private void OnDisable()
    {
        MessageDispatcher.RemoveListener(Messages.OutOfPower, OnOutOfPower);
    }

    private void OnOutOfPower(IMessage message)
    {
        // True switches to the no-power icon group and colour; false restores the default look.
        bool noPower = (bool)message.Data;

        powerIcon.gameObject.SetActive(!noPower);
        noPowerGroup.SetActive(noPower);

        powerIcon.color = noPower ? noPowerMeterColor : defaultMeterColor;
        meterImage.color = noPower ? noPowerMeterColor : defaultMeterColor;
    }

    private void LateUpdate()
    {
        meterImage.fillAmount = GameManager.Instance.CurrentEnergyPercentage;
        // Scaled by four so this meter is full at 25% energy; e.g. 10% energy gives 0.4 fill, and
        // anything above 25% shows full.
        noPowerMeter.fillAmount = GameManager.Instance.CurrentEnergyPercentage * 4f;

        // Text is rebuilt only when GameManager flags a change, then the flag is cleared to
        // consume it.
        if (GameManager.Instance.ScoreUpdated)
        {
            scoreTextMesh.text = GameManager.Instance.Score.ToString();
            GameManager.Instance.ScoreUpdated = false;
        }

        if (GameManager.Instance.ComboUpdated)
        {
            comboTextMesh.text = GameManager.Instance.Combo.ToString();
            GameManager.Instance.ComboUpdated = false;
        }
        
    }
}
