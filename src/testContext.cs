/*
 * Data-bound context whose testMetod picks one of four TypeStateUpgrades values at random, stores
 * it in TestColor so that bound views update, and logs the choice as an error.
 */
using System;
using Slash.Unity.DataBind.Core.Data;
using Slash.Unity.DataBind.Core.Presentation;

public class testContext : Context
{
    readonly Property<TypeStateUpgrades> testColorProperty = new Property<TypeStateUpgrades>();

    public TypeStateUpgrades TestColor
    {
        get
        {
            return testColorProperty.Value;
        }
        set
        {
            testColorProperty.Value = value;
        }
    }

    public void testMetod()
    {
        // Random.Range with int arguments excludes the maximum, so 0 to 3 are drawn and every case
        // is reachable.
        switch (UnityEngine.Random.Range(0, 4))
        {
            case 0: TestColor = TypeStateUpgrades.None;break;
            case 1: TestColor = TypeStateUpgrades.Force;break;
            case 2: TestColor = TypeStateUpgrades.Finish;break;
            case 3: TestColor = TypeStateUpgrades.Show;break;
        }

        UnityEngine.Debug.LogError("state = "+TestColor);
    }
}
