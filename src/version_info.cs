/*
 * Table row holding a single integer version, built either empty or with a given version.
 */
using UnityEngine;

public class version_info : IMasterTable{

	#region constructors
	public version_info(int newversion)
	{
		this.version = newversion;
	}

	public version_info()
	{
	}
	#endregion

	public int version { get; set;}
}
