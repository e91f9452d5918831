/*
 * Drives a slider for choosing which stage to play, between a minimum worked out from the target
 * stage and the target stage itself. Moving the slider updates the label and stores the choice
 * through Data with false. Disabling the object stores it again with true.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;
using UnityEngine;

[RequireComponent(typeof(Slider))]
public class StageSelector : MonoBehaviour
{
    [SerializeField] private Text _minStage;
    [SerializeField] private Text _maxStage;
    [SerializeField] private Text _selectedStage;
    [SerializeField] private Text _stageLabel;

    private Slider mSlider;


    void Start()
    {
        // Init uses mSlider, so Start must set it before calling Init.
        mSlider = GetComponent<Slider>();

        int min = Calc.Stage.CalcMinStageToPlay(Data.TargetStage);
        Init(min, Data.TargetStage, Data.SelectedStage);
    }

    public void Init(int minStage, int maxStage, int selectedStage)
    {
        // Below stage 10 the object is hidden, but it is still configured.
        gameObject.SetActive(maxStage >= 10);

        // The listener is added before the value is set below, so setting the starting value can
        // trigger it once.
        mSlider.onValueChanged.AddListener((value) =>
        {
            // The slider's float value is converted to a whole stage number before it is shown and
            // stored.
            int valueInt = Util.Float2Int(value);
            _selectedStage.text = valueInt.ToString();
            Data.SetSelectedStage(valueInt, false);
        });


        mSlider.minValue = minStage;
        mSlider.maxValue = maxStage;
        mSlider.value = selectedStage;

        _minStage.text = minStage.ToString();
        _maxStage.text = maxStage.ToString();

        Lang.Set(_stageLabel, "game_stage");
        _selectedStage.text = selectedStage.ToString();
    }

    private void OnDisable()
    {
        // The stored selection is saved again here, this time with true.
        Data.SetSelectedStage(Data.SelectedStage, true);
    }
}
