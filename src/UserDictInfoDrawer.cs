/*
 * Shows a user dictionary entry: the base item drawer is filled from the entry's item id, and the
 * discoverer name and registration date are added through system text formats.
 */
using UnityEngine;

/// <summary>ユーザー図鑑情報の表示</summary>
public class UserDictInfoDrawer : ItemInfoDrawer
{
    /// <summary>発見者名ラベル</summary>
    public UILabel DiscoveryNameLabel;

    /// <summary>発見日時ラベル</summary>
    public UILabel DiscoveryDateLabel;

    /// <summary>データ</summary>
    private UserDict dict;

    /// <summary>データ</summary>
    public UserDict Dict { get { return this.dict; } }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize( UserDict dict )
    {
        // dict must not be null, because its ItemId, Name and FindDate are all read below.
        this.dict = dict;
        base.Initialize( new ItemData( dict.ItemId ) );

        //title
        if( this.DiscoveryNameLabel != null ) {
            this.DiscoveryNameLabel.text = string.Format( SystemTextExt.GetText(SystemText.Discoverer), dict.Name );
        }

        //date
        if( this.DiscoveryDateLabel != null ) {
            this.DiscoveryDateLabel.text = string.Format( SystemTextExt.GetText(SystemText.RegistrationDate), dict.FindDate.YearDayString );
        }
    }
}
