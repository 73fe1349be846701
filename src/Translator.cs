/*
 * Translates every TextMeshPro label under this object: Start records each label's current text as
 * its English source, and translate swaps in Localisation's result for the active language. Editor
 * buttons switch language and retranslate, and resetToEnglish restores the recorded text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using TMPro;
using DG.Tweening;

public class Translator : MonoBehaviour
{
	[NonSerialized] public Action onTranslationUpdated;
	private List<TransTxt> txtFields_arr;

	void Start()
	{
		txtFields_arr = new List<TransTxt>();
		// The true argument includes inactive children.
		Component[] tf_list = GetComponentsInChildren(typeof(TextMeshProUGUI), true);
		for (int i = 0; i < tf_list.Length; i++)
		{
			txtFields_arr.Add(new TransTxt((TextMeshProUGUI)tf_list[i]));
		}

		if (Localisation.lang != Localisation.EN) translate();
	}

	public void forceTextfieldRescan()
	{
		// Rebuilds the list from scratch, so each label's source becomes whatever text it shows at
		// that moment.
		Start();
	}

	private void translate()
	{
		foreach (TransTxt t in txtFields_arr)
		{
			string translation = Localisation.translate(t.enStr);
			// An empty translation leaves the label's current text in place.
			if (translation != "")
			{
				t.txt.text = translation;
			}
		}

		// Listeners hear this after every translate, including editor language switches.
		if (onTranslationUpdated != null) onTranslationUpdated();
	}

	[ButtonGroup()]
	[Button(ButtonSizes.Large)]
	private void DE()
	{
		Localisation.SetLang(Localisation.DE);
		translate();
	}

	[ButtonGroup()]
	[Button(ButtonSizes.Large)]
	private void SK()
	{
		Localisation.SetLang(Localisation.SK);
		translate();
	}

	[ButtonGroup()]
	[Button(ButtonSizes.Large)]
	private void ES()
	{
		Localisation.SetLang(Localisation.ES);
		translate();
	}

	[ButtonGroup()]
	[Button(ButtonSizes.Large)]
	private void FR()
	{
		Localisation.SetLang(Localisation.FR);
		translate();
	}

	[ButtonGroup()]
	[Button(ButtonSizes.Large)]
	private void IT()
	{
		Localisation.SetLang(Localisation.IT);
		translate();
	}

	[Button("Reset to English", ButtonSizes.Large)]
	public void resetToEnglish()
	{
		foreach (TransTxt t in txtFields_arr)
		{
			t.txt.text = t.enStr;
		}
	}
}

public class TransTxt
{
	public TextMeshProUGUI txt;
	public string enStr;

	public TransTxt(TextMeshProUGUI txt)
	{
		this.txt = txt;
		this.enStr = txt.text;
	}
}
