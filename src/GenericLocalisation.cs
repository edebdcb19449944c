/*
 * Each time the object is enabled, sets every text to the localized string at the same index, so
 * the texts follow the locale chosen at that moment; _strings needs at least as many entries as
 * _texts.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine.Localization;
using UnityEngine;
using UnityEngine.Localization.Settings;

namespace CwtD
{
    public class GenericLocalisation : MonoBehaviour
    {
        [SerializeField] private List<LocalizedString> _strings;
        [SerializeField] private List<TextMeshPro> _texts;

        private void OnEnable()
        {
            for (int i = 0; i < _texts.Count; i++)
            {
                _texts[i].text = _strings[i].GetLocalizedString();
            }
        }
    }
}
