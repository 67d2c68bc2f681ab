/*
 * Shows a read-only table of the stored Item rows: Start applies the same resolution scaling as
 * the dynamic demo, and OnGUI selects all rows from the Item table on every call and draws the id,
 * name and stock of each one.
 */
using UnityEngine;
using System.Collections.Generic;


public class DemoEasySQLiteStaticController : MonoBehaviour {
	void Start () {
        // A 960-wide screen gives 0.5, so the resolution becomes half size, while narrower screens
        // stay at full size.
        screenRate = 480.0f / Screen.width;
        if (screenRate > 1f)
        {
            screenRate = 1f;
        }
        int screenWidth = (int)(Screen.width * screenRate);
        int screenHeight = (int)(Screen.height * screenRate);
        Screen.SetResolution(screenWidth, screenHeight, true, 15);               
	} 

    public class Item
    {
        [EasySQLiteManager.PrimaryKey]
        public int id { get; set; }
        public string name { get; set; }
        public int count { get; set; }
    }
    
    public void OnGUI()
    {          
        GUI.Box(new Rect(30, 25, 400, 450), string.Empty);
        GUI.Box(new Rect(50, 40, 360, 30), string.Empty);
        GUI.Label(new Rect(60, 45, 100, 20), "Id Number   |");
        GUI.Label(new Rect(160, 45, 100, 20), "Item Name  ");
        GUI.Label(new Rect(300, 45, 100, 20), "|       Stocks  ");
        // Row positions below are relative to this group, 22 pixels apart.
        GUI.BeginGroup(new Rect(90, 100, 500, 800));
        // Runs the full query on every GUI event rather than caching the rows.
        List<Item> _items = staticDB.Select<Item>("Select * from Item ");
        for (int i = 0; i < _items.Count; i++)
        {
            GUI.Label(new Rect(01, i * 22, 100, 20), _items[i].id.ToString());
            GUI.Label(new Rect(80, i * 22, 100, 20), _items[i].name);
            GUI.Label(new Rect(260, i * 22, 150, 20), _items[i].count.ToString());           
        }
        GUI.EndGroup();
    }      
    public EasySQLiteManager staticDB;
    float screenRate;
}
