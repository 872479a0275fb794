/*
 * Shows the equipped weapon and opens a weapon list panel as a child of this panel. Whether
 * listPanel is set is the open state, and the open-list button is hidden while the list is shown.
 * In Normal mode the list opens during Initialize, and closing it closes this whole panel. In
 * ToggleOpenList mode the list starts closed and opens through OpenListButtonClick; closing it
 * removes only the list and shows the button again.
 */
using UnityEngine;

/////////////////////////////////////////////////////////////////
// 武装変更部分クラス
/////////////////////////////////////////////////////////////////
public class WeaponChangePanel : AbstractPanel
{
	// モード
	public enum Mode
	{
		Normal,				// ノーマル
		ToggleOpenList		// 変更時はリストを自動で開く
	}


    /** カレントモード */
    private Mode currentMode = Mode.Normal;

	// 武器情報
    public WeaponInfoDrawer SelectedWeaponInfo;
	// 武器リスト
	private WeaponChangeListPanel listPanel;
	// リストを開くボタン
	public UIButton OpenListButton;

	// 初期化
	public void Initialize(Mode mode, CloseDelegate closeDelegate=null)
	{
		base.initialize();

        currentMode = mode;

		this.closeDelegate = closeDelegate;

		// 武器情報初期化
		if (User.EquippedWeapon.IsExist)
		{
			SelectedWeaponInfo.Initialize(User.EquippedWeapon);
		}
		else
		{
			DebugUtils.LogError("User equipped weapon is not found");
		}

		if (currentMode == Mode.Normal)
		{
			openList();
		}
		
	}

	/** リスト表示中か */
	public bool IsOpenList
	{
		// Null before any list is created and again after CloseList clears it.
		get { return listPanel != null; }
	}
	
	// リストを開くボタン押下
	public void OpenListButtonClick()
	{
        if (!IsOpenList)
        {
            playSE("SE_ok");
            openList();
        }
	}

	// 武器リストを開く
	void openList()
	{
		if (!IsOpenList)
		{
			GameObject listObj = Root.AddWeaponChangeListPanel(this);
			// If Root returns null, the state stays closed and the button stays visible.
			if (listObj != null)
			{
				// 子階層にする
				listObj.transform.parent = this.transform;
				
				listPanel = listObj.GetComponent<WeaponChangeListPanel>();

				// 閉じるボタン以外を非表示
				toggleOpenListButton();
			}
		}
	}

	// 武器リストを閉じる
	public void CloseList()
	{
        if (currentMode == Mode.Normal)
        {
            Close();
        }
        else if (IsOpenList)
        {
            listPanel.Close();
            // Clearing the reference is what makes IsOpenList false before the button is shown
            // again.
            listPanel = null;

            // 閉じるボタン以外を表示
            toggleOpenListButton();
        }
	}

	// リストオープンボタンの表示切替
	void toggleOpenListButton()
	{
		if (OpenListButton != null)
		{
			OpenListButton.gameObject.SetActive(!IsOpenList);
		}
	}
}
