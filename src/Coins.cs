using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Adds up the coins won and shows the sum in the gaming canvas's text.
/// </summary>
public class Coins : MonoBehaviour {
	public Text coinsText;

	int coins = 0;

	public void addCoins(int newCoins){
		coins += newCoins;
		coinsText.text = coins.ToString();
	}
}
