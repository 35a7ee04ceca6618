/*
 * Holds one car's customization choices as serializable fields, with two methods that copy every
 * field except open between instances, in either direction.
 */
using UnityEngine;

[System.Serializable]
public class Customization_Set {
	public int CarType;
	public int Model;
	public int WheelSet;
	public int Skin;
	public int MonkeyProp;
	public bool Pearl;
	public int Color1;
	public int Color2;
	public string Name = string.Empty;
	/// <summary>
	/// Left out of both copy methods, so each instance keeps its own value when sets are copied.
	/// </summary>
	public bool open;

    public Customization_Set() { }

	public void CopyFrom(Customization_Set cs){
		this.Name = cs.Name;
		this.Color1 = cs.Color1;
		this.Color2 = cs.Color2;
		this.CarType = cs.CarType;
		this.Model = cs.Model;
		this.WheelSet = cs.WheelSet;
		this.Skin = cs.Skin;
		this.Pearl = cs.Pearl;
		this.MonkeyProp = cs.MonkeyProp;
	}
	
	/// <summary>
	/// Writes into the object cs refers to; cs itself is never reassigned.
	/// </summary>
	public void CopyTo(ref Customization_Set cs){
		cs.Name = this.Name;
		cs.Color1 = this.Color1;
		cs.Color2 = this.Color2;
		cs.CarType = this.CarType;
		cs.Model = this.Model;
		cs.WheelSet = this.WheelSet;
		cs.Skin = this.Skin;
		cs.Pearl = this.Pearl;
		cs.MonkeyProp = this.MonkeyProp;
	}
}
