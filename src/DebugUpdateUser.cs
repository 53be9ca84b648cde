/*
 * Runs a debug screen that edits the current user's values and adds element pieces through server
 * debug calls. Update runs the method held in m_currentState once per frame. Each state clears
 * that slot before starting its request, so the request is sent once. State_ReloadUserInfo fills
 * the inputs from the reloaded user and then chains to State_ReloadElementPieces, which shows the
 * current piece counts. Three submit methods validate their inputs before calling the server: one
 * for the user fields, one for login days and one for the pieces to add. A successful piece grant
 * schedules the piece reload again.
 */
using System;
using UnityEngine;
using Belrador.System.API.Common;
using Debug = UnityEngine.Debug;
using Belrador.System.API;

public class DebugUpdateUser : MonoBehaviour {
    [SerializeField]
    UILabel m_currentUser;      // 現在のユーザー名
    [SerializeField]
    UIInput m_gold;             // 所持ゴールド
    [SerializeField]
    UIInput m_level;            // レベル
    [SerializeField]
    UIInput m_stamina;          // スタミナ
    [SerializeField]
    UILabel m_crystal;          // 所持クリスタル
    [SerializeField]
    UIInput m_purchasedCrystal;       // 購入クリスタル
    [SerializeField]
    UIInput m_nonPurchasedCrystal;    // 非購入クリスタル
    [SerializeField]
    UIInput m_friendPoint;      // フレンドポイント
    [SerializeField]
    UIInput m_eventPoint;       // イベントポイント
    [SerializeField]
    UIInput m_loginDays;        // ログイン日数

    [SerializeField]
    UIInput m_firePieces;       // 火のかけらを追加する
    [SerializeField]
    UILabel m_fireCurrent;      // 現在の火のかけら

    [SerializeField]
    UIInput m_waterPieces;       // 水のかけらを追加する
    [SerializeField]
    UILabel m_waterCurrent;      // 現在の水のかけら

    [SerializeField]
    UIInput m_thunderPieces;     // 雷のかけらを追加する
    [SerializeField]
    UILabel m_thunderCurrent;    // 現在の雷のかけら

    [SerializeField]
    UIInput m_lightPieces;       // 光のかけらを追加する
    [SerializeField]
    UILabel m_lightCurrent;      // 現在の光のかけら

    [SerializeField]
    UIInput m_darkPieces;       // 闇のかけらを追加する
    [SerializeField]
    UILabel m_darkCurrent;      // 現在の闇のかけら

	/// <summary>
	/// Null means idle. A reload callback or a piece grant stores the next state here.
	/// </summary>
	System.Action m_currentState = null;

	void Awake()
	{
	}

	// Use this for initialization
	void Start () {
		m_currentState = State_ReloadUserInfo;
	}
	
	// Update is called once per frame
	void Update () {
		if (m_currentState != null)
			m_currentState();
	}

	void State_ReloadUserInfo()
	{
		// Cleared before the request so Update does not repeat the request while the reply is
		// pending.
		m_currentState = null;

		DataManager.Instance.ReloadUser(
			(user) =>
			{
				m_currentUser.text = user.Name;
				m_gold.value = user.Gold.ToString();
				m_level.value = user.Lv.ToString();
				m_stamina.value = user.Stamina.ToString();
				m_crystal.text = user.Crystal.ToString();
				// The purchased-crystal input is seeded with the total crystal count. The
				// non-purchased, event-point and login-day inputs start at "0" instead of values
				// from the user data.
				m_purchasedCrystal.value = user.Crystal.ToString();
				m_nonPurchasedCrystal.value = "0";
				m_friendPoint.value = user.FriendPoint.ToString();
				m_eventPoint.value = "0";
				m_loginDays.value = "0";

				// The piece counts are only reloaded after the user data has arrived, which puts
				// the two requests in order.
				m_currentState = State_ReloadElementPieces;
			}, null
		);
	}
	
	void State_ReloadElementPieces()
	{
		m_currentState = null;

		// The labels showing current counts are filled in only when the reply arrives.
		Server.Instance.ItemsElementPieces(
			(ItemElementPiecesResponse res) =>
			{
				var data = res.Data;
				m_fireCurrent.text = data.FireNum.ToString();
				m_waterCurrent.text = data.WaterNum.ToString();
				m_thunderCurrent.text = data.ThunderNum.ToString();
				m_lightCurrent.text = data.LightNum.ToString();
				m_darkCurrent.text = data.DarkNum.ToString();
			}, null );

		// These inputs hold amounts to add, not totals, so they are reset to 0 straight away,
		// without waiting for the reply.
		m_firePieces.value = "0";
		m_waterPieces.value = "0";
		m_thunderPieces.value = "0";
		m_lightPieces.value = "0";
		m_darkPieces.value = "0";
	}

	public void Submit()
	{
		// The || chain stops at the first invalid field, so at most one error dialog appears.
		// Login days are not part of this check; they are sent by SubmitLoginDays.
		if( !validate( m_gold, "ゴールド" ) ||
		    !validate( m_level, "レベル" ) ||
		    !validate( m_stamina, "スタミナ" ) ||
		    !validate( m_purchasedCrystal, "購入クリスタル" ) ||
		    !validate( m_nonPurchasedCrystal, "非購入クリスタル" ) ||
		    !validate( m_friendPoint, "フレンドポイント" ) ||
		    !validate( m_eventPoint, "イベントポイント" ) )
			return;

		Debug.Log( "submit!!!" );

		// The arguments must stay in the order gold, level, stamina, purchased crystal,
		// non-purchased crystal, friend point, event point.
		Server.Instance.DebugUpdateUser(
			m_gold.value.ToInteger(),
			m_level.value.ToInteger(),
			m_stamina.value.ToInteger(),
			m_purchasedCrystal.value.ToInteger(),
			m_nonPurchasedCrystal.value.ToInteger(),
			m_friendPoint.value.ToInteger(),
			m_eventPoint.value.ToInteger(),
			(res) =>
			{
				Debug.Log( "res: " + res );
				OkDialog.Open( this.gameObject, "更新完了", "ユーザ情報の更新が完了しました。", ()=>{} );
			} );
	}

	/// <summary>
	/// ログイン日数を変更する
	/// </summary>
	public void SubmitLoginDays()
	{
		if( !validate( m_loginDays, "ログイン日数" ) )
			return;
		Server.Instance.DebugUpdateUserLoginBonus(
			m_loginDays.value.ToInteger(),
            (res) =>
            {
                // The dialog reports the entered value plus one, so entering 4 reads as day 5.
                OkDialog.Open( this.gameObject, "更新完了", string.Format( "ログイン日数を{0}日目に設定しました。", m_loginDays.value.ToInteger() + 1 ), ()=>{} );
                // Resets the client's recorded login-bonus receipt time to DateTime.MinValue.
                ClientInfo.LoginBonusReceivedAt.Value = DateTime.MinValue;
            });
	}

	/// <summary>
	/// 属性のかけらを変更する
	/// </summary>
	public void SubmitElementPieces()
	{
		if( !validate( m_firePieces, "火のかけら" ) )
			return;
		if( !validate( m_waterPieces, "水のかけら" ) )
			return;
		if( !validate( m_thunderPieces, "雷のかけら" ) )
			return;
		if( !validate( m_lightPieces, "光のかけら" ) )
			return;
		if( !validate( m_darkPieces, "闇のかけら" ) )
			return;

		// Each field is the parsed amount to add for that element, for example fire 3 and all
		// others 0.
		var pieces = new ElementPieces
		{
			fire = m_firePieces.value.ToInteger(),
			water = m_waterPieces.value.ToInteger(),
			thunder = m_thunderPieces.value.ToInteger(),
			light = m_lightPieces.value.ToInteger(),
			dark = m_darkPieces.value.ToInteger(),
		};

		Server.Instance.DebugAddElementPieces(
			pieces,
			( res ) =>
			{
				OkDialog.Open( this.gameObject, "更新完了", string.Format( "属性のかけら\n火:{0}, 水:{1}, 雷:{2}, 光:{3}, 闇:{4}\nを付与しました。",
				                                                           pieces.fire, pieces.water, pieces.thunder, pieces.light, pieces.dark ), null );
				// Reloads the counts and resets the add inputs to 0, so the same amounts are not
				// sent twice by accident.
				m_currentState = State_ReloadElementPieces;
			} );

	}

	/// <summary>
	/// Shows one error dialog and returns false if the text is not numeric or is empty, tested in
	/// that order; returns true otherwise.
	/// </summary>
	private bool validate( UIInput target, string name )
	{
		if( !target.value.IsNumeric() )
		{
			ErrorDialog.OpenErrorDialog( this.gameObject, "入力エラー", string.Format( "{0} は数値で入力してください", name ), null );
			return false;
		}

		if( target.value == string.Empty )
		{
			ErrorDialog.OpenErrorDialog( this.gameObject, "入力エラー", string.Format( "{0} を入力してください", name ), null );
			return false;
		}

		return true;
	}

    public void OnTutorialReset()
    {
        TutorialProgress.Reset();
        OkDialog.Open( this.gameObject, "Tutorial finish", "チュートリアルを完了状態にしました。", null);
    }

    public void OnTutorialFinish()
    {
        TutorialProgress.Finish();
        OkDialog.Open( this.gameObject, "Tutorial finish", "チュートリアルを完了状態にしました。", null);
    }

    public void Back()
    {
        SysLoad.SceneLoad( "OtherFeaturesMenu" );
    }

	// for Debug

	// ローカル変数をキャプチャしたメソッドを生成して返します（クロージャ）
	private EventDelegate.Callback Bind<T>(T param, System.Action<T> lambda)
	{
		// The returned parameterless callback calls lambda with the param value that was captured
		// when Bind ran.
		return ()=>{
			lambda( param );
		};
	}
}
