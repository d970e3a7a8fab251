/*
 * Builds the bottom tab bar from the children of a ToggleGroup, collecting each child's Toggle and
 * label in child order and localising the labels. Every toggle change recolours all labels and
 * opens the bottom panel whose index matches the toggle that is on. The active tab uses
 * _StartColor and the others use _TargetColor, and the fifth tab also tints its SettingImage.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIBottomToggle : MonoBehaviour
{
	public ToggleGroup _ToggleGroup;
	/// <summary>
	/// Index i here matches child i of the group and the panel index passed to OpenBottomPanel.
	/// </summary>
	private List<Toggle> _ToggleList = new List<Toggle>();
	private List<Text> _ToggleLabel = new List<Text>();
	private Image _SettingImage;
	public Color _StartColor;
	public Color _TargetColor;
	void Awake ()
	{
		if (_ToggleGroup == null) 
		{
			_ToggleGroup = GetComponent<ToggleGroup> ();
		}
	}

	void Start ()
	{
		_ToggleList = new List<Toggle> ();
		for (int i = 0; i < _ToggleGroup.transform.childCount; i++) 
		{
			_ToggleList.Add (_ToggleGroup.transform.GetChild (i).GetComponent<Toggle> ());
			_ToggleLabel.Add (_ToggleList [i].transform.Find ("Background/Label").GetComponent<Text> ());
            if(i == 4)//商店下
            {
                _SettingImage = _ToggleList[i].transform.Find("SettingImage").GetComponent<Image>();
            }
            if (_ToggleList [i].isOn) 
			{
				_ToggleLabel [i].color = _StartColor;
                ChangeSettingImageColor(i, _StartColor);
            } 
			else 
			{
				_ToggleLabel [i].color = _TargetColor;
                ChangeSettingImageColor(i, _TargetColor);
            }
            

			_ToggleLabel [i].text = StartGameLanguage(i);

			// Each listener rescans every toggle, because one change in a group turns one toggle
			// off and another on.
			_ToggleList [i].onValueChanged.AddListener ((bool isOn) => {
				ToggleValueChanged (isOn);
			});
		}

    }

    private void ToggleValueChanged(bool isOn)
	{
		for (int i = 0; i < _ToggleList.Count; i++) {
			if (_ToggleList [i].isOn) {
				GameMain.uiMain.OpenBottomPanel (i);
				_ToggleLabel [i].color = _StartColor;
                ChangeSettingImageColor(i, _StartColor);
            } else {
				_ToggleLabel [i].color = _TargetColor;
                ChangeSettingImageColor(i, _TargetColor);
            }
		}
    }

    private void ChangeSettingImageColor(int index, Color color)
    {
        if (index == 4)
        {
            _SettingImage.color = color;
        }
    }

    /// <summary>
    /// Indices 0 to 3 map to language keys, and any other index, including the fifth tab, gets an
    /// empty label.
    /// </summary>
    string StartGameLanguage(int index)
	{
		switch (index) 
		{
		case 0:
			return GameMain.instance.GetGameLanguageText ("Gain");
		case 1:
			return GameMain.instance.GetGameLanguageText ("Balls");
		case 2:
			return GameMain.instance.GetGameLanguageText ("Prestige");
		case 3:
			return GameMain.instance.GetGameLanguageText ("Shop");
		default:
			return string.Empty;
		}
	}

	public void UpdateGameLanguage()
	{
		for (int i = 0; i < _ToggleLabel.Count; i++) 
		{
			_ToggleLabel [i].text = StartGameLanguage (i);
		}
	}
}
