/*
 * Fills item UI widgets (icon textures and labels) from an ItemData, runs the player's held-item
 * actions, and records or reads which item kinds were given to other humans. Every display method
 * does nothing when its widget is null. Most of them blank the widget when the item does not
 * exist. The three HandItem methods return true only when UiUtility reports the matching button as
 * enabled. GiveFlag writes the IsGave flags on HumanData, and PlayerProperty reads the same flags
 * back.
 */
using UnityEngine;

public class ItemUtility {
	/// <summary>
	/// アイコン画像を指定
	/// </summary>
	/// <param name="icon">Icon.</param>
	/// <param name="item">Item.</param>
	public void Icon( MonoBehaviour mono, UITexture icon, ItemData item ) {
		if( ( icon != null ) ) {
			// A missing item or an empty picture name takes the else branch. There the texture is
			// cleared and alpha set to 0, so no earlier icon stays visible on a reused widget.
			string itemPictureName = ( item.IsExist ) ? item.PictureName : null;
			if( !string.IsNullOrEmpty( itemPictureName ) ) {
				UiUtility.Icon( mono, icon, itemPictureName, AssetBundleManager.FileType.ItemTexture, true );
			} else {
				icon.mainTexture = null;
				icon.alpha = 0.0f;
			}
		}
	}

	/// <summary>
	/// アイテム名を指定
	/// </summary>
	/// <param name="NameLabel">Name label.</param>
	/// <param name="item">Item.</param>
	/// <param name="count">個数,NULLならなしで表示.</param>
	public void NameLabel( UILabel NameLabel, ItemData item, uint? count = null ) {
		if( NameLabel != null ) {
			// A missing item gives null text. When a count is passed, the separator and count are
			// appended anyway. For example, Name "Apple" with count 3 becomes "Apple: 3" outside
			// Japanese and "Apple…3" in Japanese.
			NameLabel.text = (item.IsExist) ? item.Name : null;

			if( count.HasValue ) {
				NameLabel.text = NameLabel.text + ( LanguageSettings.IsJapanese ? "…" : ": " );
				// 英語等は スペース＋半角コロンに仕様が変更
				NameLabel.text = NameLabel.text + count.ToString();
			}
		}
	}

	/// <summary>
	/// 個数を指定
	/// </summary>
	/// <param name="NumLabel">Num label.</param>
	/// <param name="item">Item.</param>
	/// <param name="NumFormat">Num format.</param>
	public void CountLabel( UILabel NumLabel, ItemData item, string NumFormat = "" ) {
		if( NumLabel != null ) {
			// The default "{0}" shows the bare count. A non-empty format is first passed through
			// SystemTextLabel.ParseText, and its result is used as the composite format with
			// item.Count as argument {0}.
			string parsedNumFormat = "{0}";
			if(!string.IsNullOrEmpty(NumFormat)) {
				parsedNumFormat = SystemTextLabel.ParseText(NumFormat);
			}
			NumLabel.text = (item.IsExist) ? string.Format(parsedNumFormat, item.Count) : null;
		}
	}

	/// <summary>
	/// 説明を指定
	/// </summary>
	/// <param name="DescriptionLabel">Description label.</param>
	/// <param name="item">Item.</param>
	public void DescriptionLabel( UILabel DescriptionLabel, ItemData item ) {
		if( DescriptionLabel != null ) {
			DescriptionLabel.text = item.IsExist ? AbstractWidget.GetKinsokuText( DescriptionLabel, item.Description ) : null;
		}
	}

	/// <summary>
	/// 効果値を指定
	/// </summary>
	/// <param name="EffectValueLabel">Effect value label.</param>
	/// <param name="item">Item.</param>
	/// <param name="EffectValueLabelFormat">Effect value label format.</param>
	public void EffectValueLabel( UILabel EffectValueLabel, ItemData item, string EffectValueLabelFormat = "" ) {
		if( EffectValueLabel != null ) {
			string tmpString = "{0}";
			if (!string.IsNullOrEmpty(EffectValueLabelFormat))
			{
				tmpString = EffectValueLabelFormat;
			}
			// Formatting runs even for a missing item. The argument is then null, which
			// string.Format renders as empty, so only the format's literal text remains; for
			// example, "+{0}" gives "+".
			EffectValueLabel.text = string.Format(tmpString, ( item.IsExist ) ? item.EffectValue.ToString() : null);
		}
	}

	/// <summary>
	/// ポイントを指定
	/// </summary>
	/// <param name="PointLabel">Point label.</param>
	/// <param name="item">Item.</param>
	public void PointLabel( UILabel PointLabel, ItemData item ) {
		if( PointLabel != null ) {
			PointLabel.text = ( item.IsExist ) ? item.Point.ToString() : null;
		}
	}

	/// <remarks>警告表示を開始</remarks>
	public void WarningLabel( UILabel WarningLabel, ItemData item ) {
		if( WarningLabel != null ) {
			string message = null;
			// Only Costume and Accessory items can produce a warning, and both use the
			// ItemCostumeWarning text. Every other type sets the label to null.
			switch( item.Type ) {
			case ItemType.Costume:
				if( !WorldData.PlayerData.IsCanEquipCostume( item.Id ) ) {
					message = SystemTextExt.GetText(SystemText.ItemCostumeWarning);
				}
				break;
			case ItemType.Accessory:
				if( !WorldData.PlayerData.IsCanEquipAccessory( item.Id, true ) ) {
					message = SystemTextExt.GetText(SystemText.ItemCostumeWarning);
				}
				break;
			default:
				break;
			}
			WarningLabel.text = message;
		}
	}

	/// <summary>
	/// エンチャント
	/// </summary>
	public void EnchantNameLabel( UILabel EnchantNameLabel, ItemData item ) {
		if( EnchantNameLabel != null ) {
			if( item.IsExist && item.IsEnchant ) {
				// Count drives the suffix. Count 3 shows "Name+2", while a count of 1 or less
				// shows the plain name.
				EnchantNameLabel.text = (item.Count > 1) ? string.Format("{0}+{1}", item.Name, (item.Count - 1)) : item.Name;
			} else {
				EnchantNameLabel.text = null;
			}
		}
	}

	public void EnchantEffectLabel( UILabel EnchantEffectLabel, ItemData item ) {
		if( EnchantEffectLabel != null ) {
			// No IsExist check is made here; the label takes EnchantEffectText as it is.
			EnchantEffectLabel.text = item.EnchantEffectText;
		}
	}

	/// <summary>
	/// タイプを指定
	/// </summary>
	/// <param name="TypeLabel">Type label.</param>
	/// <param name="item">Item.</param>
	public void TypeLabel( UILabel TypeLabel, ItemData item ) {
		if( TypeLabel != null ) {
			// The label is activated first and deactivated only when no branch matches. The checks
			// run in order, so the first matching kind wins.
			TypeLabel.gameObject.SetActive(true);
			if( item.IsCostume ) {
				TypeLabel.text = TypePullDownCostume.Costume.GetLabelText ();
			} else
			if( item.IsHead ) {
				TypeLabel.text = TypePullDownCostume.Head.GetLabelText ();
			} else
			if( item.IsGlass ) {
				TypeLabel.text = TypePullDownCostume.Face.GetLabelText ();
			} else
			if( item.IsShoulder ) {
				TypeLabel.text = TypePullDownCostume.Back.GetLabelText ();
			} else
			if( item.IsHip ) {
				TypeLabel.text = TypePullDownCostume.Hip.GetLabelText ();
			} else {
				TypeLabel.gameObject.SetActive (false);
			}
		}
	}

	/// <summary>
	/// 手から捨てる
	/// </summary>
	public bool HandItemRemove() {
		// Returns false and does nothing when the remove button is not enabled.
		if( UiUtility.IsEnableHandItemRemoveButton ) {
			WorldData.PlayerData.HumanObject.RemoveHandItem();
			return true;
		}
		return false;
	}

	/// <summary>
	/// 手から置く
	/// </summary>
	public bool HandItemPut() {
		if( UiUtility.IsEnableHandItemPutButton ) {
			// While the player stands in a Feed zone, putting triggers that zone's action instead
			// of the normal put-item action.
			if ( WorldData.PlayerData.HumanObject.IsStayZoneTag( WorldData.Tag.Feed ) ) {
				WorldData.PlayerData.HumanObject.ZoneAction( WorldData.Tag.Feed );
			}
			else {
				WorldData.PlayerData.HumanObject.StartPutItemAction();
			}
			return true;
		}
		return false;
	}
	/// <summary>
	/// 持っているものを使用
	/// </summary>
	public bool HandItemUse( GameObject gobj, out GameObject showPanel ) {
		// showPanel stays null unless a change panel is opened. A true result means the use button
		// was enabled, not that an item was actually consumed.
		showPanel=null;
		if( UiUtility.IsEnableHandItemUseButton ) {
			ItemData hItem = WorldData.PlayerData.HandItem;
			AbstractRoot root = AbstractRoot.Find();
			HumanData owner = WorldData.PlayerData;
			// Branches are tested in order: Barber type, id 2502, id 2501, Personality type,
			// lunch, and finally the general use path.
			if ( hItem.Type == ItemType.Barber ) {
				showPanel=root.AddHairChangePanel(owner, owner);
			}
			else if ( hItem.Id==2502 ) {
				// Id 2502 needs at least one item 2500 in the inventory. That item is moved to the
				// hand before the hair panel opens. Otherwise an alert appears whose back button
				// sends "alertCloseButtonClick" to gobj.
				if (owner.CountItem(2500)> 0) {
					owner.SetHandItem(2500);
					showPanel=root.AddHairChangePanel(owner, owner);
				}
				else {
					string message=SystemTextExt.GetText(SystemText.NeedBarberKitError);
					root.AddAlertPanel( AbstractRoot.AlertType.Normal, message, new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Back), gobj, "alertCloseButtonClick", true, AtlasImage.button_foot_green));
				}
			}
			else if ( hItem.Id==2501 ) {
				showPanel=root.AddFaceChangePanel(owner, owner);
			}
			else if ( hItem.Type == ItemType.Personality ) {
				showPanel=root.AddPersonalityChangePanel(hItem.Item, owner);
			}
			else if( hItem.IsLunch ) {
				owner.HumanObject.StartEatLunchAction();
			} else {
				// A non-null cation blocks use and is shown as an alert. Costume errors come from
				// CheckCostumeError. Fatigue recovery is refused with a small alert unless
				// IsFatigue80Per is true.
				string cation = null;
				AbstractRoot.AlertType alertType = AbstractRoot.AlertType.Normal;
				if (hItem.Type == ItemType.Costume) {
					cation = owner.CheckCostumeError (hItem.Id);
				} else if( hItem.Type == ItemType.FatigueRecovery ) {
					if(!owner.IsFatigue80Per) {
						cation = SystemTextExt.GetText(SystemText.ItemCanNotUse);
						alertType = AbstractRoot.AlertType.Small;
					}
				}
				if (cation == null) {
					owner.UseItem (hItem.Item);
				} else {
					root.AddAlertPanel( alertType, cation, new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Back), gobj, "alertCloseButtonClick", true, AtlasImage.button_foot_green));
				}
			}
			return true;
		}
		return false;
	}

	/// <summary>贈答済みフラグを設定</summary>
	/// <param name="itemId">アイテムID</param>
	public void GiveFlag( AnimalData target, uint itemId, bool flag ) {
		// Null targets and the player are ignored. The id is wrapped in an ItemData with count 1
		// only to classify it. Only human targets are flagged, and accessory types other than the
		// four listed leave every flag unchanged.
		if( target != null && target != WorldData.PlayerData ) {
			ItemData gItem = new ItemData( itemId, 1 );
			if( target.IsHuman ) {
				HumanData human = target.GetHuman;
				if( gItem.IsCostume ) {
					human.IsGaveCostume = true;
				} else if( gItem.IsAccessory ) {
					switch(gItem.GetAccessoryType()) {
					case AccessoryType.Glass:
						human.IsGaveGlass = true;
						break;
					case AccessoryType.Shoulder:
						human.IsGaveShoulder = true;
						break;
					case AccessoryType.Head:
						human.IsGaveHead = true;
						break;
					case AccessoryType.Hip:
						human.IsGaveHip = true;
						break;
					}
				}
			}
		}
	}

	/// <summary>贈答済みかフラグを取り出す</summary>
	/// <param name="target">取り出す人物のAnimalData</param>
	/// <param name="item">アイテム</param>
    public bool PlayerProperty( AnimalData target, ItemData item )
    {
        if ( target != null && item.IsExist )
        {
            // The player always counts as having the item. Non-human targets, missing items and
            // unlisted kinds fall through to false.
            if ( target == WorldData.PlayerData )
            {
                return true;
            }
            else if ( target.IsHuman )
            {
                HumanData human = target.GetHuman;
                
                if( item.IsCostume ) {
                    return human.IsGaveCostume;
                } else if( item.IsAccessory ) {
                    switch(item.GetAccessoryType()) {
                    case AccessoryType.Glass:
                        return human.IsGaveGlass;
                    case AccessoryType.Shoulder:
                        return human.IsGaveShoulder;
                    case AccessoryType.Head:
                        return human.IsGaveHead;
                    case AccessoryType.Hip:
                        return human.IsGaveHip;
                    default:
                        break;
                    }
                }
            }
        }

        return false;
    }
}
