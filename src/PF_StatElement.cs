/*
 * Fills a title label and a value label with a stat. There are overloads for strings, ints and
 * floats, and floats can be shown as minutes:seconds. The StatKey overload looks up the stat's
 * type and name and passes it to the right overload.
 */
using UnityEngine;
using TMPro;
using I2.Loc;

public class PF_StatElement : MonoBehaviour {
    public TextMeshProUGUI title;
    public TextMeshProUGUI value;
 
	public void Setup(string t, string v) {
		title.text = t;
		value.text = v;
	}

	public void Setup(string t, int v) {
		title.text = t;
		value.text = "" + v;
	}

	public void Setup(string t, float v, bool isTime) {
		title.text = t;
		if (isTime) {
			// For example, 125.7 seconds becomes "2:05".
			value.text = string.Format("{0}:{1:00}", (int)(v / 60), (int)(v % 60));
		} else {
			value.text = "" + v;
		}
	}

	public void Setup(PF_StatsManager.StatKey key, int playerSlot = -1) {
		System.Type type = PF_StatsManager.instance.GetStatType(key);
		string termValue = PF_StatsManager.instance.DisplayNames[key];
		// A localized "STAT_" term, if one exists, replaces the raw display name.
		if (LocalizationManager.GetTermData("STAT_" + key) != null) {
			termValue = LocalizationManager.GetTranslation("STAT_" + key);
		}
		// Stats of any type other than int or float leave both labels unchanged.
		if (type == typeof(int)) {
			Setup(termValue, PF_StatsManager.GetStat<int>(key));
		} else if (type == typeof(float)) {
			Setup(termValue, PF_StatsManager.GetStat<float>(key), PF_StatsManager.instance.IsTimeValue(key));
		}
	}
}
