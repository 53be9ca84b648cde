/*
 * Shows the evolution screen for MemberEvolution.BaseUnit: the base unit's stats, a preview of the
 * evolved form built from master data, five required materials and the gold cost. StateInitialize
 * fills the labels and asks the server for held material counts. A count is coloured red when it
 * is below the requirement. OnFixPress asks for confirmation. On yes, the server evolves the unit
 * and MemberEvolutionResult plays the animation. BaseUnit is then replaced by the server's unit,
 * keeping the old weapon. After the detail view closes, the screen returns to base selection if no
 * further recipe exists, or reinitializes for the next evolution.
 */
using UnityEngine;
using System;

public class MemberEvolutionSelect : MonoBehaviour {

    [SerializeField]
    private MemberEvolution m_MemberEvolution;
    [SerializeField]
    private MemberEvolutionBaseSelect m_MemberEvolutionBaseSelect;
    [SerializeField]
    private MemberEvolutionResult m_MemberEvolutionResult;

    [SerializeField]
    private GameObject m_BaseUnitObj;
    [SerializeField]
    private UILabel m_BaseUnitLv;
    [SerializeField]
    private UILabel m_BaseUnitHp;
    [SerializeField]
    private UILabel m_BaseUnitAttack;
    [SerializeField]
    private UILabel m_BaseUnitSkillLv;
    [SerializeField]
    private UILabel m_BaseUnitRebirthLv;
    [SerializeField]
    private GameObject m_AfterUnitObj;
    [SerializeField]
    private UILabel m_AfterUnitLv;
    [SerializeField]
    private UILabel m_AfterUnitHp;
    [SerializeField]
    private UILabel m_AfterUnitAttack;
    [SerializeField]
    private UILabel m_AfterUnitSkillLv;
    [SerializeField]
    private UILabel m_AfterUnitRebirthLv;
    [SerializeField]
    private UILabel m_Material1Need;
    [SerializeField]
    private UILabel m_Material1Number;
    [SerializeField]
    private UILabel m_Material2Need;
    [SerializeField]
    private UILabel m_Material2Number;
    [SerializeField]
    private UILabel m_Material3Need;
    [SerializeField]
    private UILabel m_Material3Number;
    [SerializeField]
    private UILabel m_Material4Need;
    [SerializeField]
    private UILabel m_Material4Number;
    [SerializeField]
    private UILabel m_Material5Need;
    [SerializeField]
    private UILabel m_Material5Number;
    [SerializeField]
    private UILabel m_GoldLabel;
    [SerializeField]
    private ItemIcon m_Itemcon1;
    [SerializeField]
    private ItemIcon m_Itemcon2;
    [SerializeField]
    private ItemIcon m_Itemcon3;
    [SerializeField]
    private ItemIcon m_Itemcon4;
    [SerializeField]
    private ItemIcon m_Itemcon5;

    /// <summary>
    /// Icon objects created by this screen. Each one is destroyed before it is recreated.
    /// </summary>
    private GameObject m_BaseIconObj;
    private GameObject m_AfterIconObj;
    private Unit m_AfterUnit;

    public void StateInitialize()
    {
        // The recipe is used without a null check. Base selection only lets through units that
        // have a recipe, and the code after evolving calls here only when a recipe exists.
        MstEvolveRecipe mat = MstEvolveRecipe.FindByUnitCode(m_MemberEvolution.BaseUnit.Code);

        // 素材の表示
        EvolveMaterial[] evolutionMaterial = mat.GetEvolveMaterials();
        // GetEvolveMaterials must return at least five entries, or these indexes throw.
        m_Itemcon1.IconSource = evolutionMaterial[0].MstEvolveMaterial;
        m_Itemcon2.IconSource = evolutionMaterial[1].MstEvolveMaterial;
        m_Itemcon3.IconSource = evolutionMaterial[2].MstEvolveMaterial;
        m_Itemcon4.IconSource = evolutionMaterial[3].MstEvolveMaterial;
        m_Itemcon5.IconSource = evolutionMaterial[4].MstEvolveMaterial;

       
        m_Material1Need.text =  mat.MaterialNum1.ToString();
        m_Material2Need.text =  mat.MaterialNum2.ToString();
        m_Material3Need.text =  mat.MaterialNum3.ToString();
        m_Material4Need.text =  mat.MaterialNum4.ToString();
        m_Material5Need.text =  mat.MaterialNum5.ToString();

        // Held counts start as a red "0". Materials missing from the server reply keep that value.
        m_Material1Number.text = "0";
        m_Material2Number.text = "0";
        m_Material3Number.text = "0";
        m_Material4Number.text = "0";
        m_Material5Number.text = "0";

        m_Material1Number.color = Color.red;
        m_Material2Number.color = Color.red;
        m_Material3Number.color = Color.red;
        m_Material4Number.color = Color.red;
        m_Material5Number.color = Color.red;

        // The material icons are for display only.
        m_Itemcon1.DisableTouch = true;
        m_Itemcon2.DisableTouch = true;
        m_Itemcon3.DisableTouch = true;
        m_Itemcon4.DisableTouch = true;
        m_Itemcon5.DisableTouch = true;

        m_GoldLabel.text =  mat.Gold.ToString();

        MstUnit evolvedMst = MstUnit.FindByCode(mat.EvolvedMasterCode);
        // The evolved preview is built only from master data, with 0 as its first argument.
        m_AfterUnit = new Unit(0, evolvedMst.Code, evolvedMst.ElementType, evolvedMst.Rarity, 1, evolvedMst.Attack, evolvedMst.Hp);
        // 進化素材の所持数
        Server.Instance.ItemsEvolveMaterials((Belrador.System.API.ItemEvolveMaterialsResponse res) =>
        {
            // Each held material is compared with the five recipe codes. Example: need 3 and hold
            // 2 shows a red "2"; hold 3 shows white. The else-if chain updates at most one slot
            // per entry, the first whose code matches.
            EvolveMaterial[] material = res.Data;
            foreach (EvolveMaterial m in material) {
                Debug.Log(string.Format("進化素材 コード[{0}]所持数[{1}]", m.MstEvolveMaterialCode, m.Num));
                if (m.MstEvolveMaterialCode == mat.MaterialCode1)
                {
                    m_Material1Number.text = m.Num.ToString();
                    if ( m.Num < mat.MaterialNum1 )
                    {
                        m_Material1Number.color = Color.red;
                    }
                    else
                    {
                        m_Material1Number.color = Color.white;
                    }
                }
                else if (m.MstEvolveMaterialCode == mat.MaterialCode2)
                {
                    m_Material2Number.text = m.Num.ToString();
                    if (m.Num < mat.MaterialNum2)
                    {
                        m_Material2Number.color = Color.red;
                    }
                    else
                    {
                        m_Material2Number.color = Color.white;
                    }
                }

                else if (m.MstEvolveMaterialCode == mat.MaterialCode3)
                {
                    m_Material3Number.text = m.Num.ToString();
                    if (m.Num < mat.MaterialNum3)
                    {
                        m_Material3Number.color = Color.red;
                    }
                    else
                    {
                        m_Material3Number.color = Color.white;
                    }
                }

                else if (m.MstEvolveMaterialCode == mat.MaterialCode4)
                {
                    m_Material4Number.text = m.Num.ToString();
                    if (m.Num < mat.MaterialNum4)
                    {
                        m_Material4Number.color = Color.red;
                    }
                    else
                    {
                        m_Material4Number.color = Color.white;
                    }
                }

                else if (m.MstEvolveMaterialCode == mat.MaterialCode5)
                {
                    m_Material5Number.text = m.Num.ToString();
                    if (m.Num < mat.MaterialNum5)
                    {
                        m_Material5Number.color = Color.red;
                    }
                    else
                    {
                        m_Material5Number.color = Color.white;
                    }
                }
            }

            // The common UI is only shown again after the counts arrive. If the request fails, the
            // scene goes to Home.
            CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
        },
        () =>
        {
            CommonUIMain.GotoNextScene("Home", false);
        }
        );


        // The unit icons and stats are drawn right away, without waiting for the server reply.
        DispBaseUnit();
        DispAfterUnit();

    }

    /// <summary>
    /// Resets only the base-unit labels and icon. The after-unit preview is left as it is.
    /// </summary>
    public void ReturnBaseSelect() 
    {
        
        m_BaseUnitLv      .text = string.Format("0/0");
        m_BaseUnitHp      .text = "0";
        m_BaseUnitAttack  .text = "0";
        m_BaseUnitRebirthLv.text = "0";
        m_BaseUnitSkillLv .text = "0";

        UnityEngine.Object.Destroy(m_BaseIconObj);
    }

    public void OnFixPress()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE_02);
        // The common UI is hidden while the confirm dialog is open. Both the yes and no paths show
        // it again.
        CommonUIMain.Instance.HideCommonUI(true, true, true, true);
        YesNoDialog.Open(this.gameObject, "確認",
            "\n" + m_MemberEvolution.BaseUnit.GetName() + "を" + "\n" + "進化させます。",
            () =>
            {
                OnDialogYesButton();
            },
            () =>
            {
                OnDialogNoButton();
            });
    }

    private void OnDialogYesButton()
    {
        // The screen stays hidden during the request and the result animation. It is turned back
        // on at the end of the success chain or on failure.
        this.gameObject.SetActive(false);
        // Sends the unit ID and the code of the recipe found again from the unit code.
        Server.Instance.UnitEvolve(m_MemberEvolution.BaseUnit.ID, MstEvolveRecipe.FindByUnitCode(m_MemberEvolution.BaseUnit.Code).Code, (Belrador.System.API.UnitEvolveResponse res) =>
        {
            Debug.Log("res: " + res);
            m_MemberEvolutionResult.SetData(
                m_MemberEvolution.BaseUnit.MstUnit.Image, // 古いモンスターのテクスチャ
                res.Data.Target.ToUnit().MstUnit.Image, // 新しいモンスターのテクスチャ
                () =>{
                        // Saves the old unit's weapon, then puts it on the unit built from the
                        // server response.
                        Weapon weapon = m_MemberEvolution.BaseUnit.Weapon;
                        m_MemberEvolution.BaseUnit             = res.Data.Target.ToUnit();
                        m_MemberEvolution.BaseUnit.Weapon      = weapon;

                        // Shows the character detail first. When it closes, user status is
                        // reloaded, and only then does the code decide where to go next.
                        CommonUIMain.ShowCharacterDetail(this.gameObject, m_MemberEvolution.BaseUnit, false, () => {
                        CommonUIMain.Instance.ReloadUserStatus((User user) =>
                        {
                           // GotoNextPanelを終了した時に、最期の進化だったばあいｶｧﾙﾁｬｰが出てこないの対応
                           MstEvolveRecipe recipe = MstEvolveRecipe.FindByUnitCode(m_MemberEvolution.BaseUnit.Code);
                           // No recipe means the new form is final. The screen returns to base
                           // selection, resets its own base display, reloads the list there, shows
                           // the common UI and resets the back-button stack. Otherwise
                           // StateInitialize rebuilds this screen for the next stage.
                           if (recipe == null)
                           {
                               CommonUIMain.GotoNextPanel(
                                   this.gameObject,
                                   m_MemberEvolutionBaseSelect.gameObject,
                                   () =>
                                   {
                                       ReturnBaseSelect();
                                       m_MemberEvolutionBaseSelect.StateInitialize();
                                       CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
                                       CommonUIMain.Instance.InitBackButtonStack();
                                   },
                                   null,
                                   null
                                   );
                           }
                           else
                           {
                               StateInitialize();
                           }
                           
                           // Runs in both branches, after the reload of user status.
                           this.gameObject.SetActive(true);
                        }, false);
                    });
                });
        },
        () =>
        {
            // On failure, the screen and common UI come back without any change.
            this.gameObject.SetActive(true);
            CommonUIMain.Instance.ShowCommonUI(true, true, true, false);

        });
    }
    private void OnDialogNoButton()
    {
        CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
    }

    private void OnIconPressRelease()
    {
        
    }

    private void DispBaseUnit()
    {
        // Destroys the previous icon before making a new one at a fixed offset under
        // m_BaseUnitObj.
        UnityEngine.Object.Destroy(m_BaseIconObj);

        m_BaseIconObj = UnitIcon.CreateInstance(m_MemberEvolution.BaseUnit, null, this.gameObject);
        m_BaseIconObj.transform.parent = m_BaseUnitObj.transform;
        m_BaseIconObj.transform.localPosition = new Vector3(-144.0f, 15.0f, 0.0f);
        m_BaseIconObj.transform.localScale = Vector3.one;

        // Level is shown as current over max, for example "30/30".
        m_BaseUnitLv.     text = string.Format("{0}/{1}", m_MemberEvolution.BaseUnit.Parameter.Level, m_MemberEvolution.BaseUnit.LevelMax);
        m_BaseUnitHp.     text = m_MemberEvolution.BaseUnit.Parameter.MaxHitPoint.ToString();
        m_BaseUnitAttack. text = m_MemberEvolution.BaseUnit.Parameter.Attack.ToString();
        m_BaseUnitRebirthLv.text = m_MemberEvolution.BaseUnit.ExtLevelCount.ToString();

        // The skill label shows the level that BattleData returns for the id given by
        // GetEntrySkill(5).
        string  entrySkill = m_MemberEvolution.BaseUnit.EntrySkill.GetEntrySkill(5);
        Skill   basicSkill = BattleData.GetSkillData(entrySkill);
        m_BaseUnitSkillLv.text = String.Format("{0}",basicSkill.Level);
    }

    private void DispAfterUnit()
    {
        UnityEngine.Object.Destroy(m_AfterIconObj);

        m_AfterIconObj = UnitIcon.CreateInstance(m_AfterUnit, null, this.gameObject);
        m_AfterIconObj.transform.parent = m_AfterUnitObj.transform;
        m_AfterIconObj.transform.localPosition = new Vector3(-144.0f, 15.0f, 0.0f);
        m_AfterIconObj.transform.localScale = Vector3.one;
        // The preview icon cannot be pressed, and its rebirth count is always shown as 0.
        m_AfterIconObj.GetComponent<UnitIcon>().DisableTouch = true;
        m_AfterUnitLv.text     = String.Format("{0}", m_AfterUnit.Level);
        m_AfterUnitHp.text     = m_AfterUnit.Parameter.MaxHitPoint.ToString();
        m_AfterUnitAttack.text = m_AfterUnit.Parameter.Attack.ToString();
        m_AfterUnitRebirthLv.text = "0";

        // Uses the base unit's entry skill, so the preview shows the same skill level as the base
        // unit.
        string entrySkill = m_MemberEvolution.BaseUnit.EntrySkill.GetEntrySkill(5);
        Skill basicSkill  = BattleData.GetSkillData(entrySkill);
        m_AfterUnitSkillLv.text = String.Format("{0}", basicSkill.Level);
    }

}
