/*
 * Holds lists of current and preview value texts for the main properties. Awake subscribes four
 * compare handlers to UIManager's static engine, armour and two weapon check events.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIMainProperty : BasicUI
{
    public List<Text> CurrentValueList;
    public List<Text> PreviewValueList;

    public UIMainProperty() { }
    
    protected override void Awake()
    {
        base.Awake();

        // Each instance subscribes once when it wakes, so every live instance receives these
        // UIManager events.
        UIManager.CheckEngineEvent += CompareEngineProperty;
        UIManager.CheckArmorEvent += CompareArmorProperty;
        UIManager.CheckWeapon01Event += CompareWeapon01Property;
        UIManager.CheckWeapon02Event += CompareWeapon02Property;

    }
    // Start is called before the first frame update
    protected override void Start()
    {
        
    }

    // Update is called once per frame
    protected override void Update()
    {
        
    }

    public void CompareEngineProperty()
    {
    }

    public void CompareArmorProperty()
    {
    }

    public void CompareWeapon01Property()
    {
    }

    public void CompareWeapon02Property()
    {
    }

}
