/*
 * Holds the references that other scripts read to drive the game screen, and prepares its lookups
 * when asked. InitializeValues records the level-up panel's resting position and a second position
 * one panel height above it. The two button initialisers wrap each upgrade and buff button object
 * into a record of its parts, with a slot for the upgrade or buff that button offers. Each of
 * these methods reads the inspector fields, so it must run after those fields are assigned.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game screen's UI: the stat bars and buttons, the level-up panel, the upgrade panel with its
/// upgrade and buff buttons, and the connect screen.
/// </summary>
public class Game_Gui : MonoBehaviour
{
	[Header("Bars")]
	public Slider maxHealthBar;

	public Slider healthRegenBar;

	public Slider bodyDamageBar;

	public Slider bulletSpeedBar;

	public Slider bulletDamageBar;

	public Slider reloadBar;

	public Slider movementSpeedBar;

	public Slider penetrationBar;

	[Header("Buttons")]
	public Button maxHealthButton;

	public Button healthRegenButton;

	public Button bodyDamageButton;

	public Button bulletSpeedButton;

	public Button bulletDamageButton;

	public Button reloadButton;

	public Button movementSpeedButton;

	public Button penetrationButton;

	[Header("Level Up Panel")]
	public Button levelUpPanel_Btn;

	public RectTransform levelUpPanelRect;

	[HideInInspector]
	public Vector3 StartPosition;

	[HideInInspector]
	public Vector3 TopOutPosition;

	[Header("Upgrade Panel")]
	public CanvasGroup upgradeCanvasGroup;

	/// <summary>
	/// Each holds a Button, an Image and a child "Text".
	/// </summary>
	public GameObject[] upgradeButtonsGO;

	public GameObject[] buffsButtonsGO;

	[HideInInspector]
	public UpgradeButtonValues[] UpgradeButtons;

	[HideInInspector]
	public BuffButtonValues[] BuffsButtons;

	[Header("Others")]
	public int rateLevel;

	public GameObject connectScreen;

	public Button closeConnect_Btn;

	/// <summary>
	/// Uses the rect height, not the sizeDelta. With a 300-high panel at (0, -200, 0),
	/// TopOutPosition is (0, 100, 0).
	/// </summary>
	public void InitializeValues()
	{
		StartPosition = levelUpPanelRect.localPosition;
		TopOutPosition = StartPosition + Vector3.up * levelUpPanelRect.rect.size.y;
	}

	/// <summary>
	/// Every object in upgradeButtonsGO needs a child named "Text" with a TextMeshProUGUI;
	/// otherwise Find returns null and the GetComponent call throws.
	/// </summary>
	public void InitializeUpgradeButtons()
	{
		UpgradeButtons = new UpgradeButtonValues[upgradeButtonsGO.Length];
		for (int i = 0; i < upgradeButtonsGO.Length; i++)
		{
			UpgradeButtonValues upgradeButtonValues = new UpgradeButtonValues();
			upgradeButtonValues.btn = upgradeButtonsGO[i].GetComponent<Button>();
			upgradeButtonValues.btnRect = upgradeButtonsGO[i].GetComponent<RectTransform>();
			upgradeButtonValues.btnImg = upgradeButtonsGO[i].GetComponent<Image>();
			upgradeButtonValues.btnText = upgradeButtonsGO[i].transform.Find("Text").GetComponent<TextMeshProUGUI>();
			UpgradeButtons[i] = upgradeButtonValues;
		}
	}

	/// <summary>
	/// Follows the same rules as InitializeUpgradeButtons, applied to the buff button objects.
	/// </summary>
	public void InitializeBuffsButtons()
	{
		BuffsButtons = new BuffButtonValues[buffsButtonsGO.Length];
		for (int j = 0; j < buffsButtonsGO.Length; j++)
		{
			BuffButtonValues buffButtonValues = new BuffButtonValues();
			buffButtonValues.btn = buffsButtonsGO[j].GetComponent<Button>();
			buffButtonValues.btnRect = buffsButtonsGO[j].GetComponent<RectTransform>();
			buffButtonValues.btnImg = buffsButtonsGO[j].GetComponent<Image>();
			buffButtonValues.btnText = buffsButtonsGO[j].transform.Find("Text").GetComponent<TextMeshProUGUI>();
			BuffsButtons[j] = buffButtonValues;
		}
	}
}

/// <summary>
/// One upgrade button's parts, plus the upgrade that button offers.
/// </summary>
public class UpgradeButtonValues
{
	public Button btn;

	public RectTransform btnRect;

	public Image btnImg;

	public TextMeshProUGUI btnText;

	public BaseUpgrade baseUpgrade;
}

public class BuffButtonValues
{
	public Button btn;

	public RectTransform btnRect;

	public Image btnImg;

	public TextMeshProUGUI btnText;

	public BuffInfo baseBuff;
}
