/*
 * Holds a title and description, two float values, three colors and two apply flags.
 */
using UnityEngine;

public class NoSpecialClass{

	public string Title;
	public string Desc;
	public float FirstValue;
	public float SecondValue;
	public Color ColorText; 
	public Color ColorOther; 
	public Color ColorTitle;
	public bool IsApply;
	public bool IsApplyOther;


}
