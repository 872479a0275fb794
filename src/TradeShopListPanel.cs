/*
 * Exchange shop list paid with one currency item: Initialize pauses the world animals, sets the
 * header text and the type pull-down, opens tab 1, builds the cells, and may show a guide; Close
 * resumes the animals. Cells are filtered by tab and by the pull-down, whose meaning depends on
 * the currency: a weapon-and-skill shop filters by weapon attribute and hides owned articles, any
 * other shop filters by item sort flags. Selecting a cell opens one buy confirmation panel at a
 * time, and a confirmed trade refreshes the currency label and, for weapons and skills, rebuilds
 * the list.
 */
using UnityEngine;

/// <summary>
/// 交易所一覧パネル
/// </summary>
public class TradeShopListPanel : AbstractListPanel
{
	// ラベル系
	public UILabel CurrencyLabel = null;	// カレンシー

	// カレンシー
	private MasterItem currencyItem = null;
	public MasterItem CurrencyItem { get { return currencyItem; } }
	/// <summary>
	/// Read live from the player's inventory on each access, and 0 when no currency item is set.
	/// </summary>
	private int currencyCount { get { return currencyItem != null ? playerData.CountItem(currencyItem.Id) : 0; } }
	public int CurrencyCount { get { return currencyCount; } }

	// ショップ
	private ShopData shop = null;

	// ミッションタブ表示オブジェクト
	public GameObject MissionTabObject = null;

	// 購入確認パネル
	private GameObject confirmPanel = null;
	private TradeShopListCell selectedCell = null;

	// タイプ別プルダウン
	public UIPopupList TypePullDown = null;	// ポップアップリスト
	/// <summary>
	/// Values are cast to and from typePullDownValue, and All must stay 0.
	/// </summary>
	private enum typePullDownCategory : int
	{
		All = 0,
		WeaponAttributeSlash,
		WeaponAttributeBlow,
		WeaponAttributeShoot
	}
	/// <summary>
	/// Holds either a typePullDownCategory or an ItemSortFlags value as int, depending on
	/// isWeaponSkillShop; 0 is also the fallback when no label matches.
	/// </summary>
	private int typePullDownValue = 0;

	// 現在選択中のタブ
	private int currentTab = 0;

	// 交換所用か
	private bool isWeaponSkillShop
	{
		get
		{
			// Only the two listed currency ids make a weapon-and-skill shop.
			if ( currencyItem.Id == 3201u || currencyItem.Id == 3202u )
			{
				return true;
			}
			return false;
		}
	}

	// プルダウン値によるソートの抑制を解除
	private bool isFirstValueChangeTypePullDown = true;

	/// <summary>
	/// パネルの初期化
	/// </summary>
	/// <param name="currencyItem">カレンシー</param>
	/// <param name="shop">ショップ</param>
	/// <param name="closeDelegate">パネル閉じた時に呼ばれるデリゲート</param>
	public void Initialize( MasterItem currencyItem, ShopData shop, CloseDelegate closeDelegate = null )
	{
		// ワールド更新の停止要求
		WorldData.PauseAllAnimals( WorldData.PauseMode.Shop );

		this.currencyItem = currencyItem;
		this.shop = shop;
		this.closeDelegate = closeDelegate;

		updateCurrencyLabel();

		//-----------------------------------------------

		// 基本パーツ
		string exchangeText;
		// The header text depends on the currency id, and for one id also on the shop id; any
		// other id passes null.
		switch ( currencyItem.Id )
		{
			case 3200:
				exchangeText = ( shop.ShopId == 210u ) ?
					SystemTextExt.GetText(SystemText.TradeShop1) :
					SystemTextExt.GetText(SystemText.TradeShopAmberToItem);
				break;
			case 3201:
				exchangeText = SystemTextExt.GetText(SystemText.TradeShop2);
				break;
			case 3202:
				exchangeText = SystemTextExt.GetText(SystemText.TradeShop3);
				break;
			case 3203:
				exchangeText = SystemTextExt.GetText(SystemText.TradeShopZircon);
				break;
			default:
				exchangeText = null;
				break;
		}
		addCommonParts( exchangeText, true, true );

		// セルが選択されていない時のラベル
		setNoCellLabelText( SystemTextExt.GetText(SystemText.ListNoCell) );

		// 基本初期化
		base.initialize();

		//-----------------------------------------------

		// タイプ別プルダウンリスト項目を追加
		initializeTypePullDown();

		// とりあえずタブ1で固定にしておく
		changeTab( 1, false );

		// デザイン情報を基にしたセル生成
		createCellList();

		// The guide is shown only once the listed quest is complete; ids without a category pass
		// Unknown.
		if (playerData.IsCompletedQuest(99u))
		{
			// ガイドヘルプ
			MasterLocalNotice.CategoryType category = MasterLocalNotice.CategoryType.Unknown;
			switch ( currencyItem.Id )
			{
				case 3200:
					category = MasterLocalNotice.CategoryType.TradeShop1;
					break;
				case 3201:
					category = MasterLocalNotice.CategoryType.TradeShop2;
					break;
				case 3202:
					category = MasterLocalNotice.CategoryType.TradeShop3;
					break;
			}
			Root.AddShopGuidePanel( category );
		}
		
		// ミッションタブ表示を交換所に対応するクエスト区分数が0なら非表示にする
		if(MissionTabObject != null) {
			// The mission tab is hidden when the shop id maps to no quest owner type.
			MissionTabObject.SetActive( !( UiUtility.ShopIdToQuestOwnerType(shop.ShopId) == MasterQuest.OwnerType.Unknown ) );
		}
	}

	/// <summary>
	/// セルリストを作成
	/// </summary>
	protected override void createCellList()
	{
		// リスト取得
		System.Collections.Generic.List<MasterShop> targetList = shop.ListShop;
		if ( targetList != null )
		{
			// ソート項目取得
			TradeShopListPanel.typePullDownCategory category = ( TradeShopListPanel.typePullDownCategory )typePullDownValue;
			ItemSortFlags sortFlag = ( ItemSortFlags )typePullDownValue;

			foreach ( MasterShop record in targetList )
			{
				// Tab 2 lists records of every tab; tab 1 lists only its own.
				if ( record.Tab == currentTab || currentTab == 2 )	// 全タブ項目ならスルーする
				{
					switch ( record.ArticleType )
					{
						case ArticleType.Weapon:
						case ArticleType.Skill:
							// Weapon-and-skill shops skip owned articles and, under an attribute
							// filter, other attributes; ordinary shops show weapons and skills
							// only under no filter or the Etc flag.
							if ( isWeaponSkillShop )
							{
								// 交換所専用処理

								// 既に所持している武器、スキルは外す
								WeaponAttribute attribute;
								if ( record.ArticleType == ArticleType.Weapon )
								{
									if ( playerData.IsHaveWeapon( record.ArticleId ) ) continue;
									attribute = record.Weapon.Attribute;
								}
								else
								{
									if ( playerData.IsHaveSkill( record.ArticleId ) ) continue;
									attribute = record.Skill.WeaponAttribute;
								}

								// 属性切り替え処理
								if ( category == TradeShopListPanel.typePullDownCategory.WeaponAttributeSlash && attribute != WeaponAttribute.Slash ||
									category == TradeShopListPanel.typePullDownCategory.WeaponAttributeBlow && attribute != WeaponAttribute.Blow ||
									category == TradeShopListPanel.typePullDownCategory.WeaponAttributeShoot && attribute != WeaponAttribute.Shoot )
								{
									continue;
								}
							}
							else
							{
								// 通常交換所
								if ( sortFlag != 0 && sortFlag != ItemSortFlags.Etc ) continue;
							}
							break;
						case ArticleType.Item:
							// Items show in a weapon-and-skill shop only under All, and elsewhere
							// only when they carry the chosen sort flag.
							if ( isWeaponSkillShop )
							{
								// 交換所専用処理
								if ( category != TradeShopListPanel.typePullDownCategory.All ) continue;
							}
							else
							{
								if ( !record.Item.TestSortFlag( sortFlag ) ) continue;
							}
							break;
						// Other article types are never listed.
						default:
							continue;
					}

					// 項目追加
					GameObject baseObject = createCell();
					if ( baseObject != null )
					{
						TradeShopListCell stageListCell = baseObject.GetComponent<TradeShopListCell>();
						if ( stageListCell != null )
						{
							stageListCell.Initialize( this, record );
						}
					}
				}
			}
		}

		// セルが無い場合のラベル切り替え
		updateNoCellLabel();
	}


	public override void Close()
	{
		// ワールド更新を再開
		WorldData.ResumeAllAnimals( WorldData.PauseMode.Shop );

		base.Close();
	}


	/// <summary>
	/// セルを選択
	/// </summary>
	/// <param name="cell">選択されたセル</param>
	public void SelectCell( TradeShopListCell cell )
	{
		// A second click is ignored while a confirmation panel is open; confirmPanelClosed clears
		// it.
		if ( confirmPanel == null )	// 前回の確認パネルが残っていたら生成はしない
		{
			selectedCell = cell;
			// Costume and accessory items get the preview variant of the confirmation panel.
			if ( cell.Shop.IsItem && ( cell.Shop.Item.IsCostume || cell.Shop.Item.IsAccessory ) )
			{
				confirmPanel = Root.AddShopBuyPreviewConfirmPanel( cell.Shop, confirmPanelClosed, confirmBuyDelegate );
			}
			else
			{
				confirmPanel = Root.AddShopBuyConfirmPanel( cell.Shop, confirmPanelClosed, confirmBuyDelegate );
			}
		}
	}


	/// <summary>
	/// 交換が確定した時に呼ばれるデリゲート
	/// </summary>
	private void confirmBuyDelegate()
	{
		updateCurrencyLabel();

		if ( selectedCell != null )
		{
			// Weapons and skills are rebuilt because owned ones are filtered out of the list.
			if ( selectedCell.ArticleType == ArticleType.Weapon ||
				 selectedCell.ArticleType == ArticleType.Skill )
			{
				// 武器とスキルは交換に使われた武器スキル交換券を所持していない状態で表示し直す
				RefleshCellList();
			}
		}
	}


	/// <summary>
	/// 確認パネルが閉じた時に呼ばれるデリゲート
	/// </summary>
	private void confirmPanelClosed()
	{
		confirmPanel = null;
		selectedCell = null;
	}


	/// <summary>
	/// カレンシーのラベル表示を更新
	/// </summary>
	private void updateCurrencyLabel()
	{
		if ( CurrencyLabel != null )
		{
			CurrencyLabel.text = ( currencyItem != null ) ?
									string.Format( SystemTextExt.GetText(SystemText.HaveCurrencyFormat), currencyItem.Name, currencyCount ) : null;
		}
	}
	

	/// <summary>
	/// 交換所専用のタイプ別プルダウン項目ラベルを取得
	/// </summary>
	/// <param name="category"></param>
	/// <returns></returns>
	private string getTypePullDownText( TradeShopListPanel.typePullDownCategory category )
	{
		// Only weapon-and-skill shops have fixed labels; any other case returns null.
		if ( isWeaponSkillShop )
		{
			switch ( category )
			{
				case TradeShopListPanel.typePullDownCategory.All:
					return SystemTextExt.GetText(SystemText.All);
				case TradeShopListPanel.typePullDownCategory.WeaponAttributeSlash:
					return SystemTextExt.GetText(SystemText.WeaponSlash);
				case TradeShopListPanel.typePullDownCategory.WeaponAttributeBlow:
					return SystemTextExt.GetText(SystemText.WeaponBlow);
				case TradeShopListPanel.typePullDownCategory.WeaponAttributeShoot:
					return SystemTextExt.GetText(SystemText.WeaponShoot);
			}
		}

		return null;
	}


	/// <summary>
	/// タイプ別プルダウンリストの項目を追加
	/// </summary>
	protected void initializeTypePullDown()
	{
		if ( TypePullDown != null )
		{
			TypePullDown.Clear();

			// 項目追加
			if ( isWeaponSkillShop )
			{
				TypePullDown.AddItem( getTypePullDownText( TradeShopListPanel.typePullDownCategory.All ) );
				TypePullDown.AddItem( getTypePullDownText( TradeShopListPanel.typePullDownCategory.WeaponAttributeSlash ) );
				TypePullDown.AddItem( getTypePullDownText( TradeShopListPanel.typePullDownCategory.WeaponAttributeBlow ) );
				TypePullDown.AddItem( getTypePullDownText( TradeShopListPanel.typePullDownCategory.WeaponAttributeShoot ) );
			}
			else
			{
				// ショップデータから該当項目を走査して、存在するフラグのラベルのみを追加
				foreach ( ItemSortFlags flag in System.Enum.GetValues( typeof( ItemSortFlags ) ) )
				{
					// Ordinary shops offer only sort flags that at least one item record carries,
					// in enum order.
					if ( shop.ListShop.FindIndex( f => ( f.IsItem && f.Item.TestSortFlag( flag ) ) ) >= 0 )
					{
						TypePullDown.AddItem( flag.GetLabelText() );
					}
				}
			}

			// 先頭を選択状態にしておく
			TypePullDown.value = TypePullDown.items[ 0 ];
			updateTypePullDownValue();
		}
	}


	/// <summary>
	/// プルダウンリストの値を更新する
	/// </summary>
	private void updateTypePullDownValue()
	{
		typePullDownValue = 0;
		if ( TypePullDown != null && TypePullDown.value != null )
		{
			string current = TypePullDown.value;

			// このリストの値に合致するカテゴリに切り替える
			if ( isWeaponSkillShop )
			{
				// The selected text is matched back to a value by comparing labels, in the same
				// mode used to fill the list.
				foreach ( TradeShopListPanel.typePullDownCategory enumElement in System.Enum.GetValues( typeof( TradeShopListPanel.typePullDownCategory ) ) )
				{
					string label = getTypePullDownText( enumElement );
					if ( current.Equals( label ) )
					{
						typePullDownValue = ( int )enumElement;
						break;
					}
				}
			}
			else
			{
				// ソート項目一致するものがないか検査
				foreach ( ItemSortFlags enumElement in System.Enum.GetValues( typeof( ItemSortFlags ) ) )
				{
					string label = enumElement.GetLabelText();
					if ( current.Equals( label ) )
					{
						typePullDownValue = ( int )enumElement;
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// タイプ別プルダウンの値が更新された時の処理
	/// </summary>
	public void OnValueChangeTypePullDown()
	{
		// The first value-change event is skipped; initializeTypePullDown sets the value once
		// during setup.
		if ( isFirstValueChangeTypePullDown )
		{
			isFirstValueChangeTypePullDown = false;
			return;
		}
		updateTypePullDownValue();
		RefleshCellList();
		playSE( "se_input" );
	}

	/// <summary>
	/// ソート用プルダウンがタップされた時の処理
	/// </summary>
	public void TypePullDownButtonClick()
	{
		playSE( "se_node" );
	}


	/// <summary>
	/// タブボタン：タブ1が押された時の処理
	/// </summary>
	public void Tab1ButtonClick()
	{
		changeTab( 1, true );
	}

	/// <summary>
	/// タブボタン：タブ2が押された時の処理
	/// </summary>
	public void Tab2ButtonClick()
	{
		changeTab( 2, true );
	}


	private void changeTab( int tab, bool isReflesh )
	{
		// Choosing the current tab again does nothing, not even the sound.
		if ( tab != currentTab )
		{
			// Toggle indices are zero-based, so tab 1 activates toggle 0.
			currentTab = tab;

			// ボタンの切り替え
			toggleController.SetActiveToggle( tab - 1 );

			if ( isReflesh )	// 遷移でパネルを開いていないときはリフレッシュしない
			{
				// リスト再生成
				RefleshCellList();
			}

			// SE
			playSE( "se_tab" );
		}
	}
}
