/*
 * Each button click shows baseNumber through LargeNumber.ToString and then multiplies it by ten,
 * so clicks show 10, 100, 1000 and so on.
 */
using TMPro;
using UnityEngine;
using Mafia.Library.View;	
using UnityEngine.UI;
using Mafia.Library;
using Text = UnityEngine.UI.Text;

public class TestNumbers : MonoBehaviour
{
    [SerializeField]
    private Button button;
    [SerializeField]
    private Text _text;
        
    private double baseNumber = 10;
        
    void Start()
    {
        button.onClick.AddListener(Calculate);
    }

    private void Calculate()
    {
        _text.text = LargeNumber.ToString(baseNumber);
        baseNumber *= 10;
    }
}
