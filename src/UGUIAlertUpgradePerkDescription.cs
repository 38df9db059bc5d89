/*
 * Writes one localized perk-description line from the parameter string at a given index, which
 * names a localization key and optional scaling. The perk value at the same index fills the text.
 * The scaled current value goes in parameter "0" and, for upgrades, the scaled gain to the next
 * level in parameter "1". GetPerkValues splits "name=value" strings, and ParseValue formats the
 * difference of two numbers.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UGUIAlertUpgradePerkDescription : MonoBehaviour {
	[SerializeField]
	private Text titleLabel;

	/// <summary>
	/// Relies on PerksParams listing its entries in the same order as the description parameters,
	/// since both are read at paramNm.
	/// </summary>
	public void Setup(PlayerStatsData playerData, PerkDataItem perkItem, int paramNm, bool isUpgrade) {
		var desParams = GameStrings.GetPerkDescriptionParams(perkItem);
		var description = desParams[paramNm].Trim();

		var convertValue = 1f;
		var secondConvertValue = 1f;

		// For the form KEY*(a/b)*c, a and b are matched against the third dot-separated part of
		// PerksParams keys: with a=10, b=2 and c=3, secondConvertValue is 10/2*3 = 15. A zero b is
		// treated as 1.
		if (description.Contains("(")) {
			var factors = description.Split(new[] { '*' });
			if (factors.Length >= 2) {
				description = factors[0];
				string value = factors[1];
				value = value.Trim();
				value = value.Replace("(", string.Empty);
				value = value.Replace(")", string.Empty);
				var ratioParts = value.Split(new[] { '/' });
				if (ratioParts.Length == 2) {
					var firstValue = 1f;
					var secondValue = 1f;
					foreach (var child in perkItem.PerksParams) {
						var childKey = child.Key.Split(new[] { '.' });
						if (childKey.Length != 3) {
							continue;
						}
						if (childKey[2] == ratioParts[0]) {
							firstValue = child.Value;
						}
						if (childKey[2] == ratioParts[1]) {
							secondValue = child.Value;
						}
					}
					if (Mathf.Approximately(secondValue, 0f)) {
						secondValue = 1f;
					}
					secondConvertValue = firstValue / secondValue;
				}
			}
			// These later factor names are compared untrimmed, so they must match the key part
			// exactly.
			if (factors.Length > 2) {
				for (var i = 2; i < factors.Length; i++) {
					foreach (var child in perkItem.PerksParams) {
						var childKey = child.Key.Split(new[] { '.' });
						if (childKey.Length != 3) {
							continue;
						}
						if (childKey[2] == factors[i]) {
							secondConvertValue *= child.Value;
						}
					}
				}
			}
		} else if (description.Contains("/")) { //тут простые перки типа 600/3600, что бы двигалась линия
			var parts = description.Split(new[] { '/' });
			if (parts.Length == 2) {
				description = parts[0];
				float.TryParse(parts[1], out convertValue);
			}
		}
		
		var val = playerData.GetPerkValue(perkItem, perkItem.PerksParams.Keys.ElementAt(paramNm));

		// With a KEY/3600 parameter and a perk value of 1200, val becomes 1200/3600 ≈ 0.333.
		val = val * secondConvertValue / convertValue;
		
		if (isUpgrade) {
			// Assumes the next level exists whenever isUpgrade is true.
			var perkItemUpgrade = GameObjectSingletone<PerksData>.Instance.GetPerk(perkItem.id, perkItem.lvlPerk + 1);
			var currentval = perkItem.PerksParams.Values.ElementAt(paramNm);
			var upgradeval = perkItemUpgrade.PerksParams.Values.ElementAt(paramNm);

			var upgradeDif = (upgradeval - currentval) * secondConvertValue / convertValue;

			var descriptionParams = new StringParam[2];
			// A zero gain falls back to the _NOUPGRADE key with only the current value.
			if (Mathf.Approximately(upgradeDif, 0f)) {
				descriptionParams = new[] {
					new StringParam("0", val.ToString(CultureInfo.InvariantCulture))
				};
				titleLabel.InitializeLabelWithTextSafely(string.Format("{0}_NOUPGRADE", description), descriptionParams);
				return;
			}
			
			descriptionParams[0] = new StringParam("0", val.ToString(CultureInfo.InvariantCulture));
			descriptionParams[1] = new StringParam("1", upgradeDif.ToString(CultureInfo.InvariantCulture));
			titleLabel.InitializeLabelWithTextSafely(description, descriptionParams);
		} else {
			var descriptionParams = new[] {
				new StringParam("0", val.ToString(CultureInfo.InvariantCulture))
			};
			titleLabel.InitializeLabelWithTextSafely(string.Format("{0}_NOUPGRADE", description), descriptionParams);
		}
	}

	/// <summary>
	/// Strips spaces and splits on '=', so "a = 5" gives ["a","5"]; any other part count gives
	/// null.
	/// </summary>
	private static string[] GetPerkValues(string description) {
		description = description.Trim();
		description = description.Replace(" ", string.Empty);
		var parts = description.Split(new[] {'='});
		return parts.Length == 2 ? parts : null;
	}

	/// <summary>
	/// An unparsable upgrade value returns an empty string, while an unparsable current value
	/// counts as 0.
	/// </summary>
	private static string ParseValue(string upgradeStringValue, string currentStringValue) {
		float upValue;
		if (!float.TryParse(upgradeStringValue, out upValue)) {
			return string.Empty;
		}
		float value;
		float.TryParse(currentStringValue, out value);
		// Trailing zeros and then a bare dot are trimmed: 2.5 − 1 gives "1.50" then "1.5", and 10
		// − 0 gives "10.00" then "10".
		var difValue = (upValue - value).ToString("0.00");
		for (var lastChar = difValue[difValue.Length - 1]; lastChar == '0';) {
			difValue = difValue.Remove(difValue.Length - 1);
			lastChar = difValue[difValue.Length - 1];
		}
		if (difValue[difValue.Length - 1] == '.') {
			difValue = difValue.Remove(difValue.Length - 1);
		}
		return difValue;
	}
}
