using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Formation
{
	public int ID;
	public int count;
	public BonusType bonus;
}

/// <summary>
/// Description:  
/// This class manages formation of LockOns during game-time - adding, removing and clearing their ID's and counting the number of LockOns of same type
/// 
/// </summary>
public class FormationManager : MonoBehaviour
{
	public List<Formation> formation;

	void Awake()
	{
		this.formation = new List<Formation>();
	}

	public void addToFormation (int ID, BonusType bonusType)
	{
		if (ID != -1) {
			int _f = getFormation (ID);
			this.formation [_f].ID = ID;
			this.formation [_f].count += 1;
			this.formation [_f].bonus = bonusType;
		}
	}

	private int getFormation (int ID)
	{
		for (int i = 0; i < this.formation.Count; i++) {
			if (this.formation [i].ID == ID) {
				return i;
			}
		}
		this.formation.Add (new Formation ());
		return (this.formation.Count - 1);
	}

	public BonusType removeFromFormation (int ID)
	{
		if (ID != -1) {
			for (int i = 0; i < this.formation.Count; i++) {
				if (this.formation [i].ID == ID) {
					this.formation [i].count -= 1;
					if (this.formation [i].count == 0) {
						return this.formation [i].bonus;
					}
				}
			}
		}
		return BonusType.NONE;
	}
}
