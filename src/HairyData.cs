/*
 * A serializable pair of a name and the HairyController for one level slot on the select screen.
 */
using UnityEngine;

[System.Serializable]
public struct HairyData
{
	[SerializeField]
	private string m_Name;

	[SerializeField]
	private HairyController m_HairyController;

	public string Name { get { return m_Name; } set { m_Name = value; } }
	public HairyController HairyController { get { return m_HairyController; } set { m_HairyController = value; } }
}
