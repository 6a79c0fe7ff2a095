/*
 * Management panel component holding no fields or behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using RawData;

using TMPro;

public class ManagementPanelUI : MonoBehaviour
{
}
