/*
 * Lets the user edit a human's costume, accessories and, through HairAndFaceChange, hair and face,
 * with a preview on HumanModelDrawer before anything is applied. Initialize builds the list from
 * bag items the target can equip plus the items it already wears. Cell taps change only the local
 * costume id and accessory copy and then reload the preview. isChanged compares these edits with
 * the target, and Update enables the decision button from that result every frame.
 * DecisionButtonClick checks wear errors and licences through alerts; setCostume then applies
 * everything to the target and saves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


//==============================================================================
/**
@brief		衣装変更画面
@par
			衣装を変更する
 */
//==============================================================================
public class CostumeChangePanel : CostumeListPanel
{
	/// <summary>
	/// 髪型顔色変更
	/// </summary>
	[SerializeField]
	private HairAndFaceChange hairAndFaceChange = null;

    /// 半人モデル表示
    [SerializeField]
    private HumanModelDrawer modelDrawer = null;

    /// 変更ボタン(髪型顔色パネル変更切り替え)
    [SerializeField]
    private UIButton changeButton = null;

    /// 変更ボタンラベル
    [SerializeField]
    private UILabel changeButtonLabel = null;

    /// <summary>
    /// Set by Initialize; the edits are compared with it and written to it only in setCostume.
    /// </summary>
    private HumanData target;       ///< 着替えをする人間データ
	
    /// <summary>
    /// A copy of the target's accessories, so taps change the preview and isChanged without
    /// touching the target.
    /// </summary>
    private AccessoryData accessory;    ///< アクセサリ

    /// <summary>
    /// 0 means no costume item; CostumeId then falls back to the target's default costume.
    /// </summary>
    private uint costumeItemId = 0; ///< 現在選択しているコスチュームアイテムのID

    /// ソートフラグリスト
    private ItemSortFlags[] flagArray = new ItemSortFlags[]
    {
        ItemSortFlags.All,
        ItemSortFlags.Costume,
        ItemSortFlags.Fitment
    };

    /// <summary>
    /// 現在のコスチュームIDの取得
    /// </summary>
    public uint CostumeId
    {
        get
        {
            // A non-zero item id is turned into a costume id for the target's sex; for example, 0
            // gives DefaultCostumeId.
            return (this.costumeItemId != 0) ? (CostumeData.GetItemCostumeId(this.costumeItemId, this.target.Sex)) : (this.target.DefaultCostumeId);
        }
    }
		
    /// モデル中
    private string modelMotionName = null;

    /// 更新ボタン
    public UIButton DecisionButton;

    //------------------------------------------------------------
    // パネルイベント(基底クラスからオーバーライド)
    //------------------------------------------------------------

	/// <summary>
    /// 更新
    /// </summary>
    void Update()
    {
        // Loads started by loadModel and loadAccessory both add a loading panel; this is what
        // removes it once the model reports it is loaded.
        if(this.modelDrawer != null && this.modelDrawer.IsLoadedModel)
        {
	        this.removeNowLoadingPanel();
        }
        this.refleshDecisionButton();
    }

    /// <summary>
    /// 消された時
    /// </summary>
    void OnDestroy()
    {
        // Removes the change button's click handler, but only when both the button and its label
        // are assigned, matching the check in Initialize.
        if(!UnityUtility.AnyNull( new object[] {
            this.changeButton,
            this.changeButtonLabel, }) )
        {
            NGUIUtility.SetButtonEvent(this.changeButton, null);
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="target">変更を適用する人間データ</param>
    public void Initialize(HumanData target, CloseDelegate closeDelegate = null)
    {
        // When the change button or its label is missing, Initialize does nothing at all: no
        // target, list or model.
        if(!UnityUtility.AnyNull(new object[]
        {
            this.changeButton,
            this.changeButtonLabel,
        }))
        {
            //---- 保存された値で初期化 ----//

            this.target = target;
            this.costumeItemId = target.CurrentCostumeItemId;
                this.accessory = new AccessoryData(target.Accessory);

            // 所持アイテムの取得
            List<ItemData> items = this.playerData.FindBagItemList(
                delegate (ItemData f)
                {
                    // Only costumes and accessories that IsCanEquip accepts for this target are
                    // taken from the bag.
                    return (f.IsCostume == true || f.IsAccessory == true) && this.IsCanEquip(f);
                }
                );

            // 現在装備しているコスチューム
            ItemData item = new ItemData(target.CurrentCostumeItemId);
            // Items the target currently wears are added back with their count when PlayerProperty
            // holds, so they appear in the list and can be tapped to remove them.
            if (UiUtility.Item.PlayerProperty(target, item) == true)
            {
                ItemListPanel.addItemList(items, item.Id, item.Count);
            }

            // 現在装備しているアクセサリ
            foreach (AccessoryType aType in AccessoryTypeExt.Types)
            {
                item = new ItemData(target.GetCurrentAccessory(aType));
                if (UiUtility.Item.PlayerProperty(target, item) == true)
                {
                    ItemListPanel.addItemList(items, item.Id, item.Count);
                }
            }

            // ID順でソート
            items.Sort(
                delegate (ItemData x, ItemData y)
                {
                    // Sorts by item id in ascending order before the list is shown.
                    return (int)(x.Id - y.Id);
                }
                );

            //---- 初期化 ----//

            this.Initialize(items, SystemTextExt.GetText(SystemText.CostumeChangeTitle), null, closeDelegate);

	        // The hair and face editor starts on the costume list, for the costume currently being
	        // previewed.
	        this.hairAndFaceChange.Initialize( this, target, this.CostumeId );
	        this.hairAndFaceChange.ChangeListPanel( HairAndFaceChange.ChangePanelType.Costume, this.CostumeId );
	        
	        this.SetHeaderTitle( this.hairAndFaceChange.IsCostumePanel ? SystemTextExt.GetText( SystemText.CostumeChangeTitle ) : SystemTextExt.GetText( SystemText.HairAndFaceChange ) );

	        // Babies cannot change hair or face, so the change button is hidden for them instead
	        // of being given a handler.
	        if( false == this.target.IsBaby ) // 赤ちゃんは髪型顔色が変更できないので、ボタン無し
	        {
		        { // 変更ボタンを設定
			        if( this.changeButtonLabel != null )
			        {
				        this.changeButtonLabel.text = this.hairAndFaceChange.IsCostumePanel ? SystemTextExt.GetText( SystemText.HairAndFaceChange ) : SystemTextExt.GetText( SystemText.ChangeCostumes );
							}
		        }
						
						NGUIUtility.SetButtonEvent (this.changeButton, delegate()
		            {
										// 変更ボタン(髪型顔色パネル変更切り替え)
									if ( !CanButtonClick() ) return;

									// Ignored while the confirm panel is open. On the costume list
									// the room costume is loaded: from the edited costume id if
									// anything changed, otherwise the target's RoomCostumeId. On
									// the hair and face list the edited CostumeId is loaded. The
									// list type, title and label switch only after that load
									// completes.
									if( false == this.hairAndFaceChange.IsConfirmPanel ) // 確認パネル表示中はボタン押せない
									{
										uint cosId = this.isChanged ? this.target.GetRoomCostumeId( CostumeId ) : this.target.RoomCostumeId;
										cosId = this.hairAndFaceChange.IsCostumePanel ? cosId : CostumeId;
										this.loadModel( cosId, () => 
										{
											// The panel may be destroyed before the load finishes;
											// Unity's null comparison is true for a destroyed
											// object, so the callback stops there.
											if(this == null)
											return;

											this.hairAndFaceChange.ChangeListPanel( this.hairAndFaceChange.IsCostumePanel ? HairAndFaceChange.ChangePanelType.Face : HairAndFaceChange.ChangePanelType.Costume, cosId );
											this.SetHeaderTitle(this.hairAndFaceChange.IsCostumePanel ? SystemTextExt.GetText(SystemText.CostumeChangeTitle) : SystemTextExt.GetText(SystemText.HairAndFaceChange));
											if( this.changeButtonLabel != null )
											{
												this.changeButtonLabel.text = this.hairAndFaceChange.IsCostumePanel ? SystemTextExt.GetText( SystemText.HairAndFaceChange ) : SystemTextExt.GetText( SystemText.ChangeCostumes );
											}
										} );
					              
										GameSystem.Instance.AudioManager.PlaySE("se_ok");
									}
		            });
				}
				else
				{
					this.changeButton.gameObject.SetActive(false);
				}
			
            // 空のリストラベル
            this.setNoCellLabelText(SystemTextExt.GetText(SystemText.ItemSelectListNoCell));

			// First preview load; it uses CostumeId, which is already set from the target.
			this.loadModel( );
        }
    }
    /// <summary>
    /// 所持アイテムリストの取得
    /// </summary>
    protected override List<ItemData> getItemList()
    {
        // Returns a new list holding the base list's items, so callers get their own copy.
        List<ItemData> list = new List<ItemData>();
        list.AddRange(base.getItemList());

        return list;
    }

    //------------------------------------------------------------
    // 内部関数
    //------------------------------------------------------------

    /// <summary>
    /// 指定アイテムが装備可能か？
    /// </summary>
    public bool IsCanEquip(ItemData item)
    {
        // A costume must pass IsCanEquipCostume. The player may then pick any costume, while other
        // humans may pick only costumes whose Licence is Unknown. Accessories are checked with
        // IsCanEquipAccessory, and any other item is rejected.
        if (item.IsCostume == true)
        {
            if (this.target.IsCanEquipCostume(item.Id) == true)
            {
                // プレイヤーならライセンス関係なく選べるようにする
                if (this.target == WorldData.PlayerData)
                {
                    return true;
                }

                MasterCostume costume = CostumeData.GetItemCostume(item.Item, this.target.Sex);
                return (costume != null && costume.Licence == HumanData.Group.Unknown);
            }
        }
        else if (item.IsAccessory == true)
        {
            return this.target.IsCanEquipAccessory(item.Id, false);
        }
        return false;
    }
    /// <summary>
    /// セルのタップ終了時
    /// </summary>
    public override void SelectCell(ItemListCell selectCell)
    {
        base.SelectCell(selectCell);

        ItemData item = selectCell.Item;
        if (item.IsExist == true)
        {
            // Tapping the item that is already selected unequips it (0); tapping any other item
            // equips its id.
            uint equipId = (uint)(this.IsSelected(item) == true ? 0 : item.Id);
            
            if (item.IsCostume == true)
            {
                // 衣装
                this.costumeItemId = equipId;
                // A costume change needs a full model reload, while an accessory change reloads
                // only the accessory parts.
                this.loadModel();
            }
            else if (item.IsAccessory == true)
            {
                // アクセサリ
                AccessoryType aType = item.GetAccessoryType();
                this.accessory.SetEquip(aType, equipId);
                this.loadAccessory();
            }

            // Redraws the cells so their selected marks follow the new costume or accessory.
            this.RefleshCellList();
        }
    }

    /// <summary>
    /// 指定アイテムが選択されているか？
    /// </summary>
    public override bool IsSelected(ItemData item)
    {
        // A costume is selected when it matches the edited costume id, and an accessory when it
        // matches the edited equip for its own type.
        if (item.IsExist == true)
        {
            if (item.IsCostume == true && item.Id == this.costumeItemId)
            {
                return true;
            }
            else if (item.IsAccessory == true && item.Id == this.accessory.GetCurrentEquip(item.GetAccessoryType()))
            {
                return true;
            }
        }
        return false;
    }


    /// <summary>
    /// 変更があるか？
    /// </summary>
    private bool isChanged
    {
        get
        {
            // コスチューム
            if (this.target.CurrentCostumeItemId != this.costumeItemId)
            {
                return true;
            }

            // アクセサリ
            foreach (AccessoryType aType in AccessoryTypeExt.Types)
            {
                // Any accessory type whose edited id differs from the target's current one counts
                // as a change.
                uint nowId = this.accessory.GetCurrentEquip(aType);
                if (this.target.GetCurrentAccessory(aType) != nowId)
                {
                    return true;
                }
            }
			
			// 髪型顔色の変更があるか
			if( this.hairAndFaceChange.IsChange() )
				{
					return true;
				}

            return false;
        }
    }

    /// <summary>
    /// 更新ボタンの有効・無効更新
    /// </summary>
    private void refleshDecisionButton()
    {
        if (this.DecisionButton != null)
        {
            // Update calls this every frame, so the button turns on as soon as any edit differs
            // from the target.
            this.DecisionButton.isEnabled = this.isChanged;
        }
    }

    /// <summary>
    /// 決定ボタンが押された(選択なし時)
    /// </summary>
    private void nosetCostume()
    {
        // Called by name through the alert's "nosetCostume" button, so renaming it breaks that
        // alert; it closes the alert and shows the model again.
        base.alertCloseButtonClick();
        this.setEnabledModel(true);
    }

    /// <summary>
    /// 決定ボタンが押された(選択ありから着替えに行く)
    /// </summary>
    private void setCostume()
    {
        // Also called by name from the licence alert's Yes button. The edits are applied only in
        // the callback passed to hairAndFaceChange.Decision.
        this.alertOKButtonClick();

		this.hairAndFaceChange.Decision(() => 
		{
	        // Captured before anything is applied, because once the target matches the edits
	        // isChanged would return false and the save would be skipped.
	        bool isSave = this.isChanged;
	
	        // コスチューム
	        uint costumeItemId = this.costumeItemId;
	            // GiveFlag runs only when SetCostume reports success; the accessory loop below
	            // follows the same rule.
	            if (this.target.SetCostume( WorldData.PlayerData, costumeItemId ) == true)
	            {
	                UiUtility.Item.GiveFlag(this.target, costumeItemId, true);
	            }
	
	        // アクセサリ
	        foreach (AccessoryType aType in AccessoryTypeExt.Types)
	        {
	            uint newId = this.accessory.GetCurrentEquip(aType);
	                // Only accessory types whose id actually changed are written to the target.
	                if (this.target.GetCurrentAccessory( aType ) != newId )
		            {
			            if (this.target.SetAccessory(this.playerData, aType, newId, false))
			            {
			                UiUtility.Item.GiveFlag(this.target, newId, true);
			            }
		            }
	        }
			
	        // When the target is in view, its hand item is updated and its model rebuilt so the
	        // changes appear at once.
	        if(this.target.IsView)
	        {
	            this.target.HumanObject.UpdateHandItem();
				// 髪型が即反映されるように、Prefabを作りなおす
				this.target.HumanObject.ReloadModel();
	        }
	        if (isSave == true)
	        {
	            // Saves only when something was edited; the panel closes in both cases.
	            WorldData.SetDisableSimleSavePC();
				WorldData.SavePC(false, true);
	        }
	        
	        this.Close();
		} );
    }

    /// <summary>
    /// 決定ボタンが押された时
    /// </summary>
    public void DecisionButtonClick()
    {
        this.playSE("se_ok");
        this.setEnabledModel(false);

        // 現在と違う場合のみ
        uint costumeItemId = this.costumeItemId;
        // Checks are made only when the costume item changed. A wear error shows an alert whose
        // only button leads to nosetCostume. A costume with a Licence other than Unknown asks Yes
        // or No, where Yes goes to setCostume. Otherwise setCostume runs straight away.
        if (this.target.CurrentCostumeItemId != costumeItemId)
        {
            // 着られるか調べる
            string error = this.target.CheckCostumeError(costumeItemId);

            // 着られない場合
            if (string.IsNullOrEmpty(error) == false)
            {
                // アラート表示
                Root.AddAlertPanel(AbstractRoot.AlertType.Normal, error, new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Back), this.gameObject, "nosetCostume", true, AtlasImage.button_foot_green), null, true);
                return;
            }
            else
            {
                ItemData item = new ItemData(costumeItemId);
                MasterCostume costume = CostumeData.GetItemCostume(item.Item, this.target.Sex);
                if (costume != null && costume.Licence != HumanData.Group.Unknown)
                {
                    // The warning text is formatted with the item's name.
                    error = string.Format(SystemTextExt.GetText(SystemText.CostumeLicenseWarning), item.Name);
                    Root.AddAlertPanel(AbstractRoot.AlertType.Normal, error,
                        new AlertPanel.ButtonParam[]
                        {
                            new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.No), this.gameObject, "nosetCostume", true, AtlasImage.button_foot_green),
                            new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Yes), this.gameObject, "setCostume", true, AtlasImage.button_foot_green)
                        },
                        null, true
                        );
                    return;
                }
            }
        }
        this.setCostume();
    }



    /// <summary>
    /// アラートの閉じるボタンを押した時(オーバーライド用)
    /// </summary>
    protected override void alertCloseButtonClick()
    {
        base.alertCloseButtonClick();

        this.setEnabledModel(true);
    }

	/// <summary>
	/// 編集中の顔色を取得
	/// </summary>
	private AppearanceData getAppearanceData()
	{
		// Uses the appearance being edited in the hair and face editor, and falls back to the
		// target's own appearance when there is none.
		AppearanceData app = this.hairAndFaceChange != null ? this.hairAndFaceChange.GetAppearanceData() : null;
		return app != null ? app : this.target.Appearance;
	}

	/// <summary>
	/// 編集中の表情を取得
	/// </summary>
	private HumanData.Expression getExpression()
		{
			return this.hairAndFaceChange != null ? this.hairAndFaceChange.GetExpression() : HumanData.Expression.Normal;
		}
	/// <summary>
	/// モデルの読み込み
	/// </summary>
    private void loadModel()
    {
		// Reloads the preview with the edited costume and no completion action.
		this.loadModel( this.CostumeId, null );
    }

    private void loadModel( uint cosId, System.Action act )
    {
        // Hides the model and adds a loading panel before starting the load. The callback plays
        // the gacha pose for humans who are not babies, shows the model again, and then runs the
        // optional action; Update removes the loading panel.
        if (this.modelDrawer != null)
        {
			this.setEnabledModel(false);
			this.addNowLoadingPanel();
            this.modelDrawer.Initialize( this.getAppearanceData(), cosId, this.accessory, this.target.Profile.GetFaceBaseType, this.target.Profile.GetFacePartsType, (AnimalModelDrawer amd) =>
            {   // ローディング完了
                if(amd != null)
                {
					// ローディング画面が閉じた時点でnullになっていることがある
					if( this.target != null && this.target.IsBaby == false )
					{
                    	this.modelMotionName = amd.PlayGachaPoseMotion();
					}
                }
                this.setEnabledModel(true);

				if( act != null )
				{
					act();
				}
            } );
        }
    }

    /// <summary>
    /// アクセサリ情報を再読み込み
    /// </summary>
    private void loadAccessory()
    {
        // Needs both the model drawer and a costume record for CostumeId; if either is missing,
        // nothing is reloaded and no loading panel is added.
        MasterCostume costume = (this.modelDrawer != null ? Master.GetCostumeRecord(this.CostumeId) : null);
        if(costume != null)
		{
			this.addNowLoadingPanel();
            this.modelDrawer.LoadAccessoryModel(costume, this.accessory);
		}
    }

    /// <summary>
    /// モデルの有効化・無効化
    /// </summary>
    private void setEnabledModel(bool enabled)
    {
        if (this.modelDrawer != null)
        {
            // Sets the drawer component's enabled flag directly.
            this.modelDrawer.enabled = enabled;
        }
    }
	
	/// <summary>
	/// 顔パーツのテクスチャを切り変えます
	/// </summary>
	public void UpdateFacePartsTexture( )
	{
		// モデルがあれば
		if( this.modelDrawer != null && this.modelDrawer.HumanModel != null )
		{
			// 読込
			this.addNowLoadingPanel( );
			
			ProfileData.FacePartsType facePartsType;
			// The face parts type comes from age, then sex: Baby, ChildMale or ChildFemale,
			// AdultMale or AdultFemale. The same edited expression is passed for all three
			// expression arguments.
			if( this.target.IsBaby )
			{
				facePartsType = ProfileData.FacePartsType.Baby;
			}
			else if( this.target.IsChild )
			{
				if( this.target.IsMale )		facePartsType = ProfileData.FacePartsType.ChildMale;
				else							facePartsType = ProfileData.FacePartsType.ChildFemale;
			}
			else
			{
				// 大人
				if( this.target.IsMale )		facePartsType = ProfileData.FacePartsType.AdultMale;
				else							facePartsType = ProfileData.FacePartsType.AdultFemale;
				
			}
			
			// 切り替える
			this.modelDrawer.HumanModel.SetFacePartsTexture( this.getAppearanceData(), facePartsType, this.getExpression(), this.getExpression(), this.getExpression( ) );
		}
	}
	
		/// <summary>
    /// ソートタイプの選択肢リスト
    /// </summary>
    protected override ItemSortFlags[] typeSortFlagArray
    {
        get
        {
            // Offers the All, Costume and Fitment sort filters.
            return this.flagArray;
        }
    }

	public bool CanButtonClick()
		{
			// The change button handler calls this and ignores clicks while loading or while the
			// buttons are disabled.
			return !this.isNowLoading && this.isEnableButtons;
		}

	/// <summary>
	/// Public wrappers that expose the protected loading panel and header title calls to other
	/// code, such as the change button handler.
	/// </summary>
	public void AddNowLoadingPanel()
		{
			addNowLoadingPanel();
		}

	public void SetHeaderTitle(string text)
		{
			setHeaderTitle(text);
		}
}
