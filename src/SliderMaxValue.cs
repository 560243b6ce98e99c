/*
 * Inspector-set references and flags only; the class defines no behavior of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class SliderMaxValue : MonoBehaviour
{
    public Slider Slider;
    public GameObject Object;
    public AchievementItemContextData MyContext;
    public bool achieves;
    public bool energy;
    public bool maxHpPlayer;
}
