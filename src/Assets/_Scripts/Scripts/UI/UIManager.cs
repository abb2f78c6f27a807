/*
 * Writes the score, HP and combo from PlayerStats into three UI labels. PlayerStats calls the
 * static UpdateUI whenever those values change.
 */
using UnityEngine;
using TMPro;

public class UIManager : MonoBehaviour
{
    private static UIManager i;

    public TextMeshProUGUI score;
    public TextMeshProUGUI hp;
    public TextMeshProUGUI combo;


    private void Awake()
	{
        i = this;
	}

    void Start()
    {
        // Fills the labels once at scene start.
        UpdateUI();
    }

    public static void UpdateUI()
	{
        i.score.text = "Score: " + PlayerStats.Score;
        i.hp.text = "HP: " + PlayerStats.HP;
        i.combo.text = "Combo: " + PlayerStats.Combo;
	}
}
