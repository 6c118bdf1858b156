/*
 * In Awake, reads this piece's coin amount and weight from the DAILYGIFT config by m_index and
 * displays the amount, so both are set before the controller's Start sums the weights.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyGiftPanel_Piece : MonoBehaviour {

	public int m_index;
	[HideInInspector]
	public int m_value;
	[HideInInspector]
	public int m_weight;

	private Text _valueText;

	void Awake () {
		// Gets value and weight from configure file
		m_value = int.Parse (ConfigFileReader.ReadGlobalConfig ("DAILYGIFT", "piece_" + m_index + "_amount"));
		m_weight = int.Parse (ConfigFileReader.ReadGlobalConfig ("DAILYGIFT", "piece_" + m_index + "_weight"));

		// Getes component
		_valueText = transform.FindChild ("Value").GetComponent<Text>();

		// Sets
		_valueText.text = m_value.ToString ();
	}
}
