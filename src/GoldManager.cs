/*
 * Keeps the player's gold total. It loads the total from the "Gold" PlayerPrefs key on Awake, and
 * each EarnGold call saves it back and refreshes the label.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GoldManager : MonoBehaviour
{
    public static GoldManager goldManager;
    public int goldAmount;
    public Text goldAmountText;

    private void Awake()
    {
        goldManager = this;

        if (PlayerPrefs.HasKey("Gold"))
        {
            goldAmount = PlayerPrefs.GetInt("Gold");
            goldAmountText.text = goldAmount.ToString();
        }
        else
        {
            // First run stores 0 and leaves the label as authored.
            PlayerPrefs.SetInt("Gold", 0);
        }

    }
    void Update()
    {
        //Debug
        if (Input.GetKeyDown(KeyCode.Q))
        {
            // Debug key Q grants 5000 gold in any build.
            EarnGold(5000);
        }
    }
    /// <summary>
    /// No check is made on the amount, so a negative value lowers the total.
    /// </summary>
    public void EarnGold(int amount)
    {
        AnalyticsManager.EarnGoldEvent(amount);

        goldAmount += amount;
        PlayerPrefs.SetInt("Gold", goldAmount);
        goldAmountText.text = goldAmount.ToString();
    }

}
