/*
 * Drives the costume reinforce panel: it shows a chosen base costume's stats, level and exp gauge,
 * then previews what feeding reinforcement materials would do. SelectBaseCostume must run first,
 * because it stores the shared ExpBarData, exp table and per-level parameter list that every later
 * method reads. MathExp totals the material exp, runs ExpBarData.Simulatelevel on it and redraws
 * the predicted level, stats and gauge. OnPressDecide packs the predicted values into a
 * CostumeStatus for the material list window. RefinCostume and ResetItems bring the panel back in
 * line after a reinforcement or when the selection is cleared.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Weltavan;
using static Weltavan.ServerApi.SApis.CostumeReinforce;

public class MUCostumeReinforceSelectCostumeWindow : MonoBehaviour
{  
    [SerializeField]
    private StatusText _rhythm;
    [SerializeField]
    private StatusText _technique;
    [SerializeField]
    private StatusText _physical;
    [SerializeField]
    private StatusText _charisma;
    [SerializeField]
    private LevelText _leveltext;
    [SerializeField]
    private GameObject _windowobject;
    [SerializeField]
    private MUItemIcon _icon;
    [SerializeField]
    private Text _getexptext;
    [SerializeField]
    private MUUIGauge _gauge;

    /// <summary>
    /// These three are assigned only in SelectBaseCostume, so calling any other method first
    /// dereferences null.
    /// </summary>
    private ExpBarData expbar;
    private ExpList exptable;
    /// <summary>
    /// Entry i holds the stat bonus for being i levels above the stored base level. RefinCostume
    /// trims it so the indices stay relative to the new base.
    /// </summary>
    private MUCostumeReinforceJWData.ParameterList selectedcostumeparam;
    public MUCostumeWindowInfo.CostumeWindowInfo currentcostumedata ;
    [SerializeField]
    private MUUIButton _decidebutton;
    [SerializeField]
    private Image buttonimage;
    [SerializeField]
    private Text buttontext;
    [SerializeField]
    private MUCostumeReinforceMaterialListWindow _matlistwindow;

    /// <summary>
    /// Exp that the currently selected materials would give, recomputed from scratch by each
    /// MathExp call and forwarded by OnPressDecide.
    /// </summary>
    private int getexp = 0;
    /// <summary>
    /// True when the last simulation reached the costume's max level.
    /// </summary>
    public bool isfull {
        get { return expbar.isfull; }
    }
    public Sprite iconimage {
        get { return _icon.mainImage; }
    }

    /// <summary>
    /// Keeps the caller's bar, table and parameter list by reference, so later simulations change
    /// the caller's ExpBarData too.
    /// </summary>
    public void SelectBaseCostume(MUCostumeWindowInfo.CostumeWindowInfo basedata,ExpBarData bar,ExpList  table,MUCostumeReinforceJWData.ParameterList param)
    {
        _windowobject.SetActive(true);
        exptable = table;
        selectedcostumeparam = param;
        expbar = bar;
        UpdateStatusText(basedata.basedata);
        _icon.mainImage = basedata.costumeIconImage;
        _icon.SetStar(0);
        // Resets the gauge to an empty bar sized to the bar's current length before the real fill
        // value is applied.
        _gauge.BarSettingUpdate(0, expbar.barlength, false, false);
        if (expbar.currentlevel == expbar.selectedcostumemaxlevel)
        {
            _gauge.SetText("MAX");
        }
        else
        {
            // The remaining-exp label here comes from the passed window data, while UpdateInfo
            // derives it from the simulated bar.
            _gauge.SetText("あと " +( basedata.nextExp - basedata.currentExp));
        }
        
        _gauge.SetBarValue(expbar.barvalue, false);
    }

    private void UpdateStatusText(MUCostumeData data)
    {
        _rhythm.SetBeforeStatus(data.rhythm);
        _technique.SetBeforeStatus(data.technique);
        _physical.SetBeforeStatus(data.physical);
        _charisma.SetBeforeStatus(data.charisma);
        _leveltext.SetBeforeLevel(data.level, data.maxlevel);
        _getexptext.text = "0";
        currentcostumedata.basedata = data;
    }

    /// <summary>
    /// Applies a finished reinforcement result to the panel.
    /// </summary>
    public void RefinCostume(MUCostumeData refinedata)
    {
        // The level gain must be read before UpdateStatusText overwrites the stored base data. For
        // example, going from level 3 to 5 gives lvdif 2, so the first two bonus entries are
        // dropped.
        var lvdif = refinedata.level - currentcostumedata.basedata.level;
        if (lvdif > 0)
        {
            selectedcostumeparam.list.RemoveRange(0, lvdif);
        }
        UpdateStatusText(refinedata);
        ResetItems();
    }

    /// <summary>
    /// Clears the material preview back to the base costume's state: the button is disabled, the
    /// after values are reset and the gauge is redrawn.
    /// </summary>
    public void ResetItems()
    {
        // Simulates with zero added exp, using the level and exp already held in expbar.
        // SetCostume only refreshes those values afterwards.
        expbar.Simulatelevel(expbar.selectedcostumelevel, expbar.selectedcostumecurrentexp, exptable.exptable.list);
        InitDecideButton();
        UpdateStatusText(currentcostumedata.basedata);
        expbar.SetCostume(currentcostumedata.basedata);
        _gauge.SetBarValue(expbar.barvalue, false);
        if (expbar.currentlevel == expbar.selectedcostumemaxlevel)
        {
            _gauge.SetText("MAX");
        }
        else
        {
            _gauge.SetText("あと "+(currentcostumedata.nextExp - currentcostumedata.currentExp));
        }
        
    }


    public void Show(bool active)
    {
        _windowobject.SetActive(active);
    }

    /// <summary>
    /// Greys out the decide button and drops its label to half alpha, the same look MathExp uses
    /// when there is no exp.
    /// </summary>
    public void InitDecideButton()
    {
        _decidebutton.enabled = false;
        buttonimage.color = Color.gray;
        buttontext.color = new Color(buttontext.color.r, buttontext.color.g, buttontext.color.b, 0.5f);
    }

    /// <summary>
    /// Example: 3 of a material with value1 100 plus 1 with value1 500 gives getexp 800. This
    /// enables the button and simulates from the stored exp plus 800.
    /// </summary>
    public void MathExp(List<MUCostumeReinforceMaterialListItem.ItemInfo> materialdata)
    {
        getexp = 0;
        foreach(var item in materialdata)
        {
            getexp += item.materialselectcount*item.itemdata.value1;
        }
        if (getexp > 0)
        {
            _decidebutton.enabled = true;
            buttonimage.color = Color.white;
            buttontext.color = new Color(buttontext.color.r, buttontext.color.g, buttontext.color.b, 1.0f);
        }
        else
        {
            _decidebutton.enabled = false;
            buttonimage.color = Color.gray;
            buttontext.color = new Color(buttontext.color.r, buttontext.color.g, buttontext.color.b, 0.5f);
        }
        _getexptext.text = getexp == 0 ? "0" : getexp.ToString();
        // Always simulates from the stored base level and exp, so repeated calls never stack
        // earlier previews.
        expbar.Simulatelevel(expbar.selectedcostumelevel, expbar.selectedcostumecurrentexp + getexp, exptable.exptable.list);
        UpdateInfo();

    }

    /// <summary>
    /// If the simulated level is above the base level, the after stats become the initial stats
    /// plus the bonus at the gained-level index. Otherwise the after column is reset to the current
    /// stats.
    /// </summary>
    private void UpdateInfo()
    {
        if (currentcostumedata.basedata.level < expbar.currentlevel)
        {
            var lvdif = expbar.currentlevel - currentcostumedata.basedata.level;
            
            // Example: base level 3 with a simulated level of 5 gives lvdif 2, so the shown rhythm
            // is initialRhythm plus RhythmAt(2).
            _rhythm.SetAfterStatus(currentcostumedata.basedata.initialRhythm+ selectedcostumeparam.RhythmAt(lvdif));
            _technique.SetAfterStatus(currentcostumedata.basedata.initialTechnique + selectedcostumeparam.TechniqueAt(lvdif));
            _physical.SetAfterStatus(currentcostumedata.basedata.initialPhysical + selectedcostumeparam.PhysicalAt(lvdif));
            _charisma.SetAfterStatus(currentcostumedata.basedata.initialCharisma + selectedcostumeparam.CharismaAt(lvdif));
            _leveltext.SetAfterLevel(expbar.currentlevel,currentcostumedata.basedata.maxlevel);
        }
        else
        {
            _rhythm.InitAfterStatus(currentcostumedata.basedata.rhythm);
            _technique.InitAfterStatus(currentcostumedata.basedata.technique);
            _physical.InitAfterStatus(currentcostumedata.basedata.physical);
            _charisma.InitAfterStatus(currentcostumedata.basedata.charisma);
            _leveltext.InitAfterLevel(currentcostumedata.basedata.level, currentcostumedata.basedata.maxlevel);
        }
        _gauge.SetBarValue(expbar.barvalue, false);
        if (expbar.currentlevel == expbar.selectedcostumemaxlevel)
        {
            _gauge.SetText("MAX");
        }
        else
        {
            // At a non-max level, barlength is the exp for this level and currentexp is the
            // leftover, so their difference is the exp still needed.
            _gauge.SetText("あと"+(expbar.barlength - expbar.currentexp));
        }
        
    }

	/// <summary>
	/// Sends the predicted level and stats, getexp, the bar length and the remaining exp to the
	/// material list window.
	/// </summary>
	public void OnPressDecide()
	{
		MUCostumeReinforceMaterialListWindow.CostumeStatus cst = new MUCostumeReinforceMaterialListWindow.CostumeStatus(
		                                                                                                               currentcostumedata.basedata,
		                                                                                                               _leveltext.afterlevel, 
		                                                                                                               _rhythm.afterstatus,
		                                                                                                               _technique.afterstatus,
		                                                                                                               _physical.afterstatus,
		                                                                                                               _charisma.afterstatus,
		                                                                                                               getexp,(float)expbar.barlength,
		                                                                                                               expbar.barlength-expbar.currentexp);
		// Also records the pre-reinforce stats and the current fill fraction alongside the
		// predicted values.
		cst.barval = expbar.barvalue;
		cst.c = currentcostumedata.basedata.charisma;
		cst.p = currentcostumedata.basedata.physical;
		cst.r = currentcostumedata.basedata.rhythm;
		cst.t = currentcostumedata.basedata.technique;
		_matlistwindow.OnPressDecide(cst);
	}

    /// <summary>
    /// One stat row. The before text shows the current value, and the after text shows either that
    /// value in white or a predicted value with no colour tag.
    /// </summary>
    [System.Serializable]
    public class StatusText{
        [SerializeField]
        private Text _beforetext;
        [SerializeField]
        private Text _aftertext;
        public int beforestatus;
        public int afterstatus;

        public void SetBeforeStatus(int st)
        {
            _beforetext.text = st.ToString();
            // Setting the before value also resets the after column to the same number in white,
            // meaning no change.
            _aftertext.text = "<color=white>" + st.ToString() + "</color>";
            beforestatus = st;
        }

        public void SetAfterStatus(int st)
        {
            _aftertext.text = st.ToString();
            afterstatus = st;
        }

        public void InitAfterStatus(int st)
        {
            _aftertext.text = "<color=white>" + st.ToString() + "</color>";
            afterstatus = st;
        }
    }

    [System.Serializable]
    public class LevelText{
        [SerializeField]
        private Text _beforetext;
        [SerializeField]
        private Text _aftertext;
        [SerializeField]
        private int _textsize =60;
        /// <summary>
        /// Holds the level shown in the after column, which OnPressDecide reads as the predicted
        /// level.
        /// </summary>
        public int afterlevel;

        public void SetBeforeLevel(int current ,int max)
        {
         _beforetext.text = current + "/" + max;
            // The after level number is wrapped in a rich-text size tag using _textsize, which
            // defaults to 60.
            _aftertext.text = "<size="+_textsize+">" + current + "</size>/" + max;
            afterlevel = current;
        }

        public void SetAfterLevel(int current,int max)
        {
            // A predicted level is drawn red when it equals the max level and cyan otherwise.
            if (current == max)
            {
               _aftertext.text = "<size=" + _textsize + "><color=red>" + current + "</color></size>/" + max; 
            }
            else
            {
            _aftertext.text = "<size=" + _textsize + "><color=cyan>" + current + "</color></size>/" + max;
            }
            afterlevel = current;

        }

        public void InitAfterLevel(int current,int max)
        {
            afterlevel = current;
            _aftertext.text = "<size=" + _textsize + ">" + current + "</size>/" + max;
        }
    }

    /// <summary>
    /// Holds the level-up simulation state. The selected* values describe the stored costume, and
    /// currentlevel, barlength, currentexp and barvalue describe the last Simulatelevel result.
    /// </summary>
    public class ExpBarData{
        private int _selectedcostumelevel;
        private int _selectedcostumenextexp;
        private int _selectedcostumecurrentexp;
        private int _selectedcostumemaxlevel;
        private int _currentlevel;
        private int _barlength;
        private int _currentexp;
        private float _barvalue;
        public int selectedcostumecurrentexp{
            get { return _selectedcostumecurrentexp; }
            set { this._selectedcostumecurrentexp = value; }
        }
        public int selectedcostumelevel { get { return _selectedcostumelevel; } set { _selectedcostumelevel = value; } }
        public int selectedcostumenextexp { get { return _selectedcostumenextexp; } set { _selectedcostumenextexp = value; } }
        public int selectedcostumemaxlevel { get { return _selectedcostumemaxlevel; } set { _selectedcostumemaxlevel = value; } }
        public int currentlevel{get{return _currentlevel;}set{_currentlevel = value;}}
        public int barlength { get { return _barlength; } set { _barlength = value; } }
        public int currentexp { get { return _currentexp; } set { _currentexp = value; } }
        public float barvalue { get { return _barvalue; } set { _barvalue = value; } }

        /// <summary>
        /// Compares the last simulated level, not the stored level, with the max level.
        /// </summary>
        public bool isfull
        {
            get
            {
                if (currentlevel == selectedcostumemaxlevel)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        
        /// <summary>
        /// Copies exp, level, next exp and max level from the costume data. It does not rerun the
        /// simulation.
        /// </summary>
        public void SetCostume(MUCostumeData data)
        {
            selectedcostumecurrentexp = data.exp;
            selectedcostumelevel = data.level;
            selectedcostumenextexp = data.nextExp;
            selectedcostumemaxlevel = data.maxlevel;
        }

        /// <summary>
        /// table[level - 1] is the exp needed to leave that level. Example: with table {100, 200,
        /// 300}, max level 4, base level 1 and exp 350, the result is level 3 with 50 exp, bar
        /// length 300 and barvalue about 0.167.
        /// </summary>
        public void Simulatelevel(int baselevel,int exp,List<int> table)
        {
            // baselevel must be at least 1 and the table must reach the max level's index, or the
            // List indexer throws ArgumentOutOfRangeException.
            while (exp >= table[baselevel - 1] )
            {
                // Reaching the max level stops the loop with a full bar; any leftover exp is
                // discarded.
                if (selectedcostumemaxlevel == baselevel)
                {
                    barlength = table[baselevel - 1];
                    currentexp = table[baselevel - 1];
                    barvalue = 0;
                    currentlevel = selectedcostumemaxlevel;
                    return;
                }
                exp -= table[baselevel - 1];
                baselevel += 1;
            }
            // Same inputs with max level 3: the loop stops at level 3 with 50 exp left, and this
            // branch shows the bar full at 300/300.
            if (baselevel == selectedcostumemaxlevel)
            {
                barlength = table[baselevel - 1];
                currentexp = table[baselevel - 1];
                barvalue = 0;
                currentlevel = selectedcostumemaxlevel;
            }
            else
            {
                currentlevel = baselevel;
                barlength = table[baselevel - 1];
                currentexp = exp;
                // Fill fraction between 0 and 1 for a level below the max.
                barvalue = (float)currentexp / (float)barlength;
            }

        }
    }
}
