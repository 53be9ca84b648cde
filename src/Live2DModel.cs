/*
 * Renders one Live2D model and lets it react to touch. Update runs a state delegate that steps
 * from State_Initialize (load model, textures and matrix) to State_SetDefault (default hair,
 * colour, accessories, idle motion and dress) to State_UpdateModel. State_UpdateModel then applies
 * motion, lip sync, gaze and fades every frame and draws. Hair style, dress, accessory and pose
 * choices become part opacities, while hair colour, dress and accessories also substitute texture
 * slots, so LoadTextures reruns after each change. The matrix from SetMatrix is shared with touch
 * handling, whose inverse maps screen points into model space.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Live2App;
using UnityEngine;
using Belrador.System.Exception;

/// <summary>
/// Live2Dの1モデルを制御するクラス
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class Live2DModel : MonoBehaviour
{
	/// <summary>
	/// Live2Dモデルの幅
	/// </summary>
	private const float LIVE2D_MODEL_WIDTH = 858.0f;

	/// <summary>
	/// Live2Dモデルの高さ
	/// </summary>
	private const float LIVE2D_MODEL_HEIGHT = 1280.0f;

	/// <summary>
	/// パーツのフェードインまたはフェードアウトの速さ
	/// </summary>
	private const float FADE_SPEED = 3.0f;

	/// <summary>
	/// Offsets added to the canvas centre in SetMatrix, so changing them shifts where the model is
	/// drawn. The defaults are 396 and 330.
	/// </summary>
	[SerializeField]
	private ModelTransform m_modelTransform;

	/// <summary>
	/// モデルの素データ
	/// </summary>
	[SerializeField]
	private Live2DModelData m_modelData;

	/// <summary>
	/// モデルの素データ
	/// </summary>
	public Live2DModelData ModelData
	{
		get { return m_modelData; }
		// Replacing the data clears only the model flag. IsInitialized turns false and PlayMotion
		// and the accessory setters throw, while the state delegate and the loaded model stay as
		// they were.
		set
		{
			m_modelData = value;
			m_modelInitialized = false;
		}
	}

	/// <summary>
	/// When false, State_UpdateModel still updates parameters and fades but skips SetMatrix and
	/// draw.
	/// </summary>
	public bool IsVisible = true;
	
	/// <summary>
	/// Live2Dモデル
	/// </summary>
	private live2d.Live2DModelUnity m_live2DModel;

	/// <summary>
	/// モーション
	/// </summary>
	private live2d.Live2DMotion m_motion;

	/// <summary>
	/// モーションの管理クラス
	/// </summary>
	private live2d.MotionQueueManager m_motionManager;

	/// <summary>
	/// オーディオソース
	/// </summary>
	private AudioSource m_audioSource;

	/// <summary>
	/// オーディオマネージャー
	/// </summary>
	private AudioManager m_audioManager;

	/// <summary>
	/// 視線の管理クラス
	/// </summary>
	private L2DTargetPoint mTargetPoint = new L2DTargetPoint();

	/// <summary>
	/// タッチハンドラ
	/// </summary>
	private Action<MstPrincessWord.TouchPartEnum> m_touchHandler;

	/// <summary>
	/// フェードイン、フェードアウトするパーツのリスト
	/// </summary>
	private Dictionary<string, FadeInfo> m_fadeParts = new Dictionary<string, FadeInfo>();

	/// <summary>
	/// ステートハンドラ
	/// </summary>
	private Action m_currentState;

	/// <summary>
	/// 最前列に表示するためのレイヤー
	/// </summary>
	private string m_layer;

	/// <summary>
	/// モデルが初期化されているか
	/// </summary>
	private bool m_modelInitialized;

	/// <summary>
	/// パーツが初期化されているか
	/// </summary>
	private bool m_partsInitialized;

	/// <summary>
	/// モーションが再生中か
	/// </summary>
	private bool m_isPlayed;

	/// <summary>
	/// モーションインデックス
	/// </summary>
	private int m_currentMotionIndex;

	/// <summary>
	/// 現在の髪色
	/// </summary>
	private Live2DModelData.HairColorInfo m_currentHairColor;

	/// <summary>
	/// 現在の髪型
	/// </summary>
	private Live2DModelData.HairStyleInfo m_currentHairStyle;

	/// <summary>
	/// 現在のドレス
	/// </summary>
	private Live2DModelData.DressInfo m_currentDress;

	/// <summary>
	/// 現在のアクセサリー
	/// </summary>
	private List<Live2DModelData.AccessoryInfo> m_currentAccessories = new List<Live2DModelData.AccessoryInfo>();

	/// <summary>
	/// モーションが管理しているパーツID
	/// </summary>
	private List<string> m_motionPartsIDs;

	/// <summary>
	/// 髪型が管理しているパーツID
	/// </summary>
	private List<string> m_hairPartsIDs;

	/// <summary>
	/// ドレスが管理しているパーツID
	/// </summary>
	private List<string> m_dressPartsIDs;

	/// <summary>
	/// モデル座標から画面座標を変換する行列
	/// </summary>
	private Matrix4x4 m_inverseMatrix;

	/// <summary>
	/// Live2D表示用カメラ
	/// </summary>
	private Camera m_camera;

	/// <summary>
	/// Live2D表示用カメラ
	/// </summary>
	public Camera L2DCamera
	{
		get { return m_camera; }
	}
	
	/// <summary>
	/// 無視するタッチ
	/// </summary>
	private List<IgnoreTouch> m_ignoreTouches = new List<IgnoreTouch>();

	/// <summary>
	/// Lite2Dのタッチ状態
	/// </summary>
	private L2DTouchState m_l2dTouchState = L2DTouchState.NotTouch;

	/// <summary>
	/// モデルが初期化されているかどうか
	/// </summary>
	public bool IsInitialized
	{
		// Becomes true only after State_SetDefault has run, which is at the earliest on the second
		// Update after Start.
		get { return m_modelInitialized && m_partsInitialized; }
	}

	/// <summary>
	/// モーションインデックス
	/// </summary>
	public int CurrentMotionIndex
	{
		get { return m_currentMotionIndex; }
	}

	/// <summary>
	/// タッチハンドラを登録する
	/// </summary>
	public Action<MstPrincessWord.TouchPartEnum> OnTouch
	{
		set { m_touchHandler = value; }
	}

	/// <summary>
	/// タッチ可能かどうか
	/// </summary>
	public bool TouchEnabled
	{
		get { return m_touchEnabled; }
		set { m_touchEnabled = value; }
	}

	/// <summary>
	/// タッチ可能かどうか
	/// </summary>
	private bool m_touchEnabled;

	/// <summary>
	/// 視線・首の向きを初期状態に戻す
	/// </summary>
	public void ResetFace()
	{
		// (0,0) is also what a touch release sets, so this returns gaze and head to the same
		// neutral target.
		mTargetPoint.Set(0, 0);
	}

	/// <summary>
	/// 無視するタッチ要素を複数登録する
	/// </summary>
	/// <param name="widget"></param>
	public void RegisterIgnoreWidget(IgnoreTouch widget)
	{
		// This class offers no way to unregister an entry. While any registered entry reports
		// IsPressed, TouchReaction does nothing that frame.
		m_ignoreTouches.Add(widget);
	}

	/// <summary>
	/// 横起動時の未使用のカメラがあるせいでモデルの座標がずれてしまう対策
	/// </summary>
	private void Start()
	{
		Camera[] cameras = FindObjectsOfType<Camera>();
		// Picks the first camera whose culling mask includes bit 18. If none does, m_camera stays
		// null and ScreenToModelPos maps every touch to the model origin.
		m_camera = System.Array.Find(cameras, c => (c.cullingMask & (1 << 18)) != 0);

		// A missing collider only logs a warning, and initialization still proceeds.
		if (gameObject.collider == null)
		{
			Debug.LogWarning("*** このモデルはcolliderが無いためタッチに反応しません! : " + name);
		}

		// Loading is deferred to the first Update, so a SetLayer call made before then still
		// affects the model's layer.
		m_currentState = State_Initialize;
	}

	/// <summary>
	/// 毎フレーム実行
	/// </summary>
	private void Update()
	{
		// Touch runs before the state delegate, so a gaze target set this frame reaches the same
		// frame's parameter update.
		if (m_touchEnabled)
		{
			TouchReaction();
		}

		if (m_currentState != null)
		{
			m_currentState();
		}
	}

	/// <summary>
	/// 表示専用レイヤーをセットする
	/// </summary>
	public void SetLayer(string layer)
	{
		// m_layer is read only in Initialize, so a change after loading takes effect on the next
		// ForceRedraw.
		m_layer = layer;
	}

	/// <summary>
	/// タッチ処理
	/// </summary>
	private void TouchReaction()
	{
		foreach (var ignore in m_ignoreTouches)
		{
			if (ignore.IsPressed) return;
		}

		Vector3 pos = new Vector3();
		// マルチタッチより最新位置を取得
		GameTouch.GetTouchPos(ref pos, 2);

		// A true result with 0 starts a touch and with 1 ends it. If both are true in one frame,
		// the end wins because it is checked second.
		if (GameTouch.GetTouchPos(ref pos, 0))
		{
			m_l2dTouchState = L2DTouchState.TouchBegan;
		}
		if (GameTouch.GetTouchPos(ref pos, 1))
		{
			m_l2dTouchState = L2DTouchState.TouchEnd;
		}

		// The states run NotTouch, then TouchBegan, then TouchContinue on each held frame, then
		// TouchEnd, then back to NotTouch. Began and Continue steer the head, and only End tests
		// for a tapped part.
		switch (m_l2dTouchState)
		{
			case L2DTouchState.NotTouch:
				break;
			case L2DTouchState.TouchBegan:
			case L2DTouchState.TouchContinue:
            
				Vector2 modelPos = ScreenToModelPos(pos);
				Vector2 headPosition;
				if (GetHeadPosition(out headPosition))
				{
                    
					// The offset from the head centre is scaled by 1/200 and clamped to [-1, 1],
					// with y negated. For example, a point 100 units right of the head and 300
					// units greater on y gives dragX 0.5 and dragY -1.5, clamped to -1.
					float dragX = (modelPos.x - headPosition.x) / 200;
					dragX = dragX < -1 ? -1 : dragX;
					dragX = dragX > 1 ? 1 : dragX;
					float dragY = -1 * (modelPos.y - headPosition.y) / 200;
					dragY = dragY < -1 ? -1 : dragY;
					dragY = dragY > 1 ? 1 : dragY;
					mTargetPoint.Set(dragX, dragY);
				}
                
				// GameTouch.TouchStart is called only on the first frame of a touch, before the
				// state moves on to TouchContinue.
				if (m_l2dTouchState == L2DTouchState.TouchBegan)
				{
					GameTouch.TouchStart();
				}
				m_l2dTouchState = L2DTouchState.TouchContinue;
				break;
			case L2DTouchState.TouchEnd:
            
				modelPos = ScreenToModelPos(pos);
				
				// Collisions are tested in list order and the loop stops at the first rectangle
				// containing the point, so list order decides which part wins where rectangles
				// overlap.
				foreach(var collision in m_modelData.Collisions)
				{
					float minX, maxX, minY, maxY;
					GetCollisionRect(collision.PartID, out minX, out maxX, out minY, out maxY);

					if (minX <= modelPos.x && modelPos.x <= maxX && minY <= modelPos.y && modelPos.y <= maxY)
					{
						if (m_touchHandler != null)
						{
							m_touchHandler(collision.TouchPart);
						}
						break;
					}
				}
				// Gaze is reset whether or not a part was hit.
				mTargetPoint.Set(0, 0);
				m_l2dTouchState = L2DTouchState.NotTouch;
				break;

		}
	}

	/// <summary>
	/// 画面座標をモデル座標に変換する
	/// </summary>
	/// <param name="screenPos"></param>
	private Vector2 ScreenToModelPos(Vector2 screenPos)
	{
		if (m_camera == null)
		{
			return new Vector2();
		}
		// Screen coordinates go to world through the camera, then to model space through the
		// inverse of the matrix given to Live2D, so hit tests use the same transform the model is
		// drawn with.
		Vector3 v = m_camera.ScreenToWorldPoint(screenPos);
		Vector3 v2 = m_inverseMatrix.MultiplyPoint(v);
		return v2;
	}

	/// <summary>
	/// 判定パーツの位置を取得する
	/// </summary>
	/// <param name="collisionPartId"></param>
	/// <param name="minX"></param>
	/// <param name="maxX"></param>
	/// <param name="minY"></param>
	/// <param name="maxY"></param>
	/// <returns></returns>
	private bool GetCollisionRect(string collisionPartId, out float minX, out float maxX, out float minY, out float maxY)
	{
		// If the part ID is not in the model, all four bounds stay 0 and false is returned.
		minX = maxX = minY = maxY = 0;
		var index = m_live2DModel.getDrawDataIndex(collisionPartId);
		if (index < 0)
		{
			return false;
		}
		var p = m_live2DModel.getTransformedPoints(index);
		// The bounds start at opposite extremes (min at canvas width or height, max at 0) and the
		// vertex array stores x and y alternately. For example, points (10,40) and (30,20) give
		// minX 10, maxX 30, minY 20, maxY 40.
		minX = m_live2DModel.getCanvasWidth();
		maxX = 0;
		minY = m_live2DModel.getCanvasHeight();
		maxY = 0;
		for (int i = 0; i < p.Length; i += 2)
		{
			minX = Math.Min(minX, p[i]);
			maxX = Math.Max(maxX, p[i]);
			minY = Math.Min(minY, p[i+1]);
			maxY = Math.Max(maxY, p[i+1]);
		}
		return true;
	}

	/// <summary>
	/// モデルの行列設定
	/// </summary>
	private void OnValidate()
	{
		// The editor calls this when inspector values change, so editing m_modelTransform moves a
		// loaded model at once. SetMatrix returns early when nothing is loaded.
		SetMatrix();
	}

	/// <summary>
	/// Live2D初期化
	/// </summary>
	private void State_Initialize()
	{
		// RequireComponent on the class ensures the AudioSource exists.
		m_audioSource = gameObject.GetComponent<AudioSource>();
		Initialize();
		m_modelInitialized = true;
		// Defaults are applied on the next Update, not in this one.
		m_currentState = State_SetDefault;
	}

	/// <summary>
	/// デフォルトのパーツを表示する
	/// </summary>
	private void State_SetDefault()
	{
		// SetHairStyle also applies its style's own hair colour, which the next line overrides
		// unless the default colour index is -1 or out of range. The idle motion is played before
		// SetDress because SetDress reapplies the pose of m_currentMotionIndex.
		SetHairStyle(m_modelData.DefaultHairStyleIndex);
		SetHairColor(m_modelData.DefaultHairColorIndex);
		SetAccessories(m_modelData.DefaultAccessoryCodes);
		PlayMotion((int)MstPrincessWord.MotionIndexEnum.SD_IDLE_00);
		SetDress(m_modelData.DefaultDressIndex);
		m_partsInitialized = true;
		m_currentState = State_UpdateModel;
	}

	/// <summary>
	/// Live2D描画
	/// </summary>
	private void State_UpdateModel()
	{
		// Motion values are written first, and the additive gaze offsets below are layered on top
		// before update().
		m_motionManager.updateParam(m_live2DModel);

		// Lip sync needs m_isPlayed, a still-playing source, a manager and a clip. The mouth
		// parameter gets 20 times the lip-sync value, so 0.05 opens it to 1.0.
		if (m_isPlayed && !m_audioSource.isPlaying)
		{
			m_isPlayed = false;
		}

		if (m_isPlayed)
		{
			if (m_audioManager != null && m_audioSource.clip != null)
			{
				m_audioManager.Update();
                
				float v = m_audioManager.getLipSyncValue();
				m_live2DModel.setParamFloat("PARAM_MOUTH_OPEN_Y", v * 20);
			}
		}

		mTargetPoint.update();
		float tx = mTargetPoint.getX();
		float ty = mTargetPoint.getY();
		// A target in [-1, 1] becomes up to ±30 on the head angles. ANGLE_Z gets -30·x·y, so x 0.5
		// and y 0.5 give -7.5, and it is zero whenever either axis is centred.
		m_live2DModel.addToParamFloat("PARAM_ANGLE_X", tx * 30f, 1);
		m_live2DModel.addToParamFloat("PARAM_ANGLE_Y", ty * 30f, 1);
		m_live2DModel.addToParamFloat("PARAM_ANGLE_Z", tx * ty * -30f, 1);
		m_live2DModel.addToParamFloat("PARAM_BODY_X", tx, 10);
		m_live2DModel.addToParamFloat("PARAM_EYE_BALL_X", tx, 1);
		m_live2DModel.addToParamFloat("PARAM_EYE_BALL_Y", ty, 1);

		// Fades are applied after the motion and gaze writes and before update().
		FadeParts();

		m_live2DModel.update();

		if (IsVisible)
		{
			// The matrix is rebuilt on every drawn frame, so transform movement is followed and
			// the touch inverse stays current.
			SetMatrix();
			m_live2DModel.draw();
		}
	}
	
	/// <summary>
	/// 再起動時に再描画する場合
	/// </summary>
	public void ForceRedraw()
	{
		// This reloads the model data and applies the current parts and motion again; the regular
		// Update then runs whatever state is current.
		Initialize();
		// Initialize rebuilt the model with the file's own part opacities, so saved selections are
		// applied again. Hair colour needs no separate call because LoadTextures inside Initialize
		// already uses m_currentHairColor.
		if (m_partsInitialized)
		{
			if (m_currentHairStyle != null)
			{
				ShowParts(m_currentHairStyle.HairStylePartsIDs);
				HideParts(m_hairPartsIDs.Except(m_currentHairStyle.HairStylePartsIDs).ToList());
			}
			// GetAccessories returns a fresh list, so clearing m_currentAccessories inside
			// SetAccessories does not empty the argument.
			SetAccessories(GetAccessories());
			if (m_motion != null)
			{
				// Initialize created a new motion queue, so the last loaded motion has to be
				// started again.
				m_motionManager.startMotion(m_motion, false);
			}
			PartsToggleByMotion(m_currentMotionIndex);
			if (m_currentDress != null)
			{
				// If the stored dress is no longer in Dresses, IndexOf gives -1 and SetDress does
				// nothing.
				SetDress(m_modelData.Dresses.IndexOf(m_currentDress));
			}
		}
	}

	/// <summary>
	/// Live2Dを初期化
	/// </summary>
	private void Initialize()
	{
		live2d.Live2D.init();
		// Each call loads a fresh model from the bytes and replaces the previous one. The part ID
		// lists below are recomputed from the current m_modelData.
		m_live2DModel = live2d.Live2DModelUnity.loadModel(m_modelData.L2DModel.bytes);

		// A named layer is applied to both the Live2D model and this GameObject. Otherwise the
		// model follows the GameObject's own layer.
		if (!string.IsNullOrEmpty(m_layer))
		{
			// 最前表示の場合
			m_live2DModel.setLayer(LayerMask.NameToLayer(m_layer));
			gameObject.layer = LayerMask.NameToLayer(m_layer);
		}
		else
		{
			m_live2DModel.setLayer(gameObject.layer);
		}

		m_motionPartsIDs = GetMotionPartsIDs();
		m_hairPartsIDs = GetHairPartsIDs();
		m_dressPartsIDs = GetDressPartsIDs();

		LoadTextures();

		// 固定
		m_live2DModel.setRenderMode(1);

		m_motionManager = new live2d.MotionQueueManager();

		SetMatrix();
	}

	/// <summary>
	/// モデルの行列設定
	/// </summary>
	private void SetMatrix()
	{
		if (m_live2DModel == null)
		{
			return;
		}
		
		float modelWidth = m_live2DModel.getCanvasWidth();
		float modelHeight = m_live2DModel.getCanvasHeight();

		// The ortho box is 2 units wide around the offset canvas centre, so one canvas unit equals
		// one local unit and bottom greater than top flips y. For an 858×1280 canvas with default
		// offsets, left/right are 824/826 and bottom/top 971/969, which puts model point (825,970)
		// at the local origin.
		Matrix4x4 projMatrix_mine = Matrix4x4.Ortho(
			modelWidth / 2 - 1 + m_modelTransform.XOffset, modelWidth / 2 + 1 + m_modelTransform.XOffset,
			modelHeight / 2 + 1 + m_modelTransform.YOffset, modelHeight / 2 - 1 + m_modelTransform.YOffset,
			-0.5f, 0.5f);
		Matrix4x4 matrix4x4 = transform.localToWorldMatrix;
		Matrix4x4 mtx = matrix4x4 * projMatrix_mine;
		m_live2DModel.setMatrix(mtx);
		// ScreenToModelPos uses this inverse, and it is only as current as the last SetMatrix
		// call.
		m_inverseMatrix = mtx.inverse;
	}

	/// <summary>
	/// テクスチャをロードしてセットする
	/// </summary>
	private void LoadTextures()
	{
		m_live2DModel.deleteTextures();

		// Base textures are reloaded by name on every call, and m_modelData.Textures keeps only
		// this base list, never the substitutes.
		m_modelData.Textures = GetLive2DTextures(m_modelData.TextureNames);

		var count = m_modelData.Textures.Count;
		for (var index = 0; index < count; index++)
		{
			Texture2D tex = m_modelData.Textures[index];

			// Per slot, the priority is hair colour, then dress, then current accessories. For
			// example, if hair colour and dress both use index 2, the hair colour texture goes in
			// slot 2.
			if (m_currentHairColor != null && m_currentHairColor.HairColorTexture.Index == index)
			{
				tex = m_currentHairColor.HairColorTexture.Texture;
			}
			else if (m_currentDress != null && m_currentDress.DressTexture.Index == index)
			{
				tex = m_currentDress.DressTexture.Texture;
			}
			else if (m_currentAccessories != null)
			{
				Live2DModelData.AccessoryInfo accessory = GetAccessoryByTextureIndex(index);
				if (accessory != null)
				{
					tex = accessory.AccessoryTexture.Texture;
				}
			}

			m_live2DModel.setTexture(index, tex);
		}
	}

	/// <summary>
	/// 指定テクスチャ名リストのテクスチャをロードしリストにして返す
	/// </summary>
	/// <param name="textureNames"></param>
	/// <returns></returns>
	private List<Texture2D> GetLive2DTextures(List<string> textureNames)
	{
		// There is one entry per name in order, so a list index equals the model's texture slot
		// index.
		List<Texture2D> result = new List<Texture2D>(textureNames.Count);

		foreach (string name in textureNames)
		{
			result.Add(PersistentAssetLoader.GetLive2DTexture(name));
		}

		return result;
	}

	/// <summary>
	/// モーションを再生する
	/// </summary>
	/// <param name="motionIndex"></param>
	/// <param name="withVoice"></param>
	public void PlayMotion(int motionIndex = 1, bool withVoice = false)
	{
		// Outside play mode, such as an editor call, this returns silently. In play mode, an
		// unloaded model or an unknown motion throws ApplicationError.
		if (!Application.isPlaying)
		{
			return;
		}

		if (!m_modelInitialized)
		{
			throw new ApplicationError("model not initialized.");
		}

		// Lookup is by MotionInfo.MotionIndex, not list position, so the default argument 1
		// selects the motion whose MotionIndex is 1.
		Live2DModelData.MotionInfo motion = m_modelData.GetMotion(motionIndex);

		if (motion == null)
		{
			throw new ApplicationError("指定された番号のモーションは定義されていません index:" + motionIndex);
		}

		m_motion = live2d.Live2DMotion.loadMotion(motion.L2DMotion.bytes);
		// With zero fade times and looping on, the new motion starts without blending and repeats
		// until another is started.
		m_motion.setFadeIn(0);
		m_motion.setFadeOut(0);
		m_motion.setLoop(true);
        
		int no = m_motionManager.startMotion(m_motion, false);
        
		m_currentMotionIndex = motionIndex;
		// Pose parts follow the new motion immediately.
		PartsToggleByMotion(m_currentMotionIndex);

		// A null clip turns off lip sync in State_UpdateModel, which requires a non-null clip.
		m_audioSource.clip = null;
	}

	/// <summary>
	/// 指定コードのアクセサリーを表示する
	/// </summary>
	/// <param name="accessoryCodes"></param>
	public void SetAccessories(List<string> accessoryCodes)
	{
		// Every accessory part is hidden first, so only the listed accessories end up visible and
		// an empty list leaves all of them hidden. Matching is by Code, unknown codes are ignored,
		// and m_currentAccessories follows the order of Accessories.
		ClearAccessories();

		if (!m_modelInitialized)
		{
			throw new ApplicationError("Live2D model is not initialized.");
		}

		m_currentAccessories.Clear();

		foreach (Live2DModelData.AccessoryInfo accessory in m_modelData.Accessories)
		{
			if (accessoryCodes.Contains(accessory.Code))
			{
				foreach (string id in accessory.AccessoryPartsIDs)
				{
					ShowParts(id);
				}
				m_currentAccessories.Add(accessory);
			}
		}

		LoadTextures();
	}

	/// <summary>
	/// 現在のアクセサリーのコードを返す
	/// </summary>
	public List<string> GetAccessories()
	{
		// A new list is returned, so it does not change when SetAccessories later clears
		// m_currentAccessories.
		return m_currentAccessories.ConvertAll(acc => { return acc.Code; });
	}

	/// <summary>
	/// モデルサイズを返す
	/// </summary>
	/// <returns></returns>
	public Vector2 GetCanvasSize()
	{
		return new Vector2(m_live2DModel.getCanvasWidth(), m_live2DModel.getCanvasHeight());
	}

	/// <summary>
	/// 現在のアクセサリーからテクスチャIndex指定でアクセサリーを返す
	/// </summary>
	/// <param name="index"></param>
	/// <returns></returns>
	private Live2DModelData.AccessoryInfo GetAccessoryByTextureIndex(int index)
	{
		// If two current accessories share a texture index, the first in the list wins.
		return m_currentAccessories.Find (acc => { return acc.AccessoryTexture.Index == index; });
	}

	/// <summary>
	/// モーションに付随するポーズに従ってパーツをtoggleする
	/// </summary>
	/// <param name="motionIndex"></param>
	private void PartsToggleByMotion(int motionIndex)
	{
		// A negative PoseIndex leaves pose parts as they are. Otherwise every part named in any
		// pose is hidden unless this pose lists it: with poses {A,B} and {B,C}, pose 0 shows A and
		// B and hides C.
		int poseIndex = m_modelData.GetMotion(motionIndex).PoseIndex;
		if (poseIndex < 0)
		{
			return;
		}
		var showParts = m_modelData.Poses[poseIndex].PartsIDs.ToList();
		var hideParts = m_motionPartsIDs.Except(showParts).ToList();
		HideParts(hideParts);
		ShowParts(showParts);
	}

	/// <summary>
	/// 指定のモーションが終了するまで待って処理を呼ぶ
	/// 暫定で1秒待ちを入れている
	/// </summary>
	/// <param name="motionNo"></param>
	/// <param name="callback"></param>
	/// <returns></returns>
	private IEnumerator WaitForMotionFinished(int motionNo, Action callback)
	{
		// Polls the queue once per frame until it reports the motion finished, then waits one more
		// second before calling back.
		while (!m_motionManager.isFinished(motionNo))
		{
			yield return null;
		}

		yield return new WaitForSeconds(1.0f);

		callback();
	}

	/// <summary>
	/// 立ち絵に使用しているパーツを非表示にする
	/// </summary>
	private void ClearAccessories()
	{
		// Sets opacity 0 on every part of every accessory defined in the data, whether or not it
		// is current.
		if (!m_modelInitialized)
		{
			throw new ApplicationError("Live2D model is not initialized.");
		}
		//全アクセサリーを非表示
		for (int i = 0; i < m_modelData.Accessories.Count; i++)
		{
			foreach (string id in m_modelData.Accessories[i].AccessoryPartsIDs)
			{
				HideParts(id);
			}
		}
	}

	/// <summary>
	/// 指定パーツを表示する
	/// </summary>
	/// <param name="ids"></param>
	private void ShowParts(List<string> ids)
	{
		foreach (string partsId in ids)
		{
			ShowParts(partsId);
		}
	}

	/// <summary>
	/// 指定パーツを表示する
	/// </summary>
	/// <param name="id"></param>
	private void ShowParts(string id)
	{
		// Opacity is set outright, and a fade still tracked in m_fadeParts for this ID overwrites
		// it on the next FadeParts.
		m_live2DModel.setPartsOpacity(id, 1.0f);
	}

	/// <summary>
	/// 指定パーツを非表示にする
	/// </summary>
	/// <param name="ids"></param>
	private void HideParts(List<string> ids)
	{
		foreach (string partsId in ids)
		{
			HideParts(partsId);
		}
	}

	/// <summary>
	/// 指定パーツを非表示にする
	/// </summary>
	/// <param name="id"></param>
	private void HideParts(string id)
	{
		m_live2DModel.setPartsOpacity(id, 0);
	}

	/// <summary>
	/// 髪型No指定でセットする
	/// </summary>
	/// <param name="hairStyleIndex"></param>
	public void SetHairStyle(int hairStyleIndex)
	{
		// A negative index keeps the current style. Otherwise the chosen style's parts are shown
		// and every other hair-style part is hidden.
		if (hairStyleIndex < 0)
		{
			return; // Neutral
		}
		m_currentHairStyle = m_modelData.HairStyles[hairStyleIndex];
		List<string> showParts = m_modelData.HairStyles[hairStyleIndex].HairStylePartsIDs;
		List<string> hideParts = m_hairPartsIDs.Except(showParts).ToList();

		ShowParts(showParts);
		HideParts(hideParts);

		// The enum value is used as a HairColors position, so Brown (3) selects HairColors[3], and
		// the two lists must line up.
		SetHairColor((int)m_modelData.HairStyles[hairStyleIndex].HairColor);
	}

	/// <summary>
	/// 髪型コード指定でセットする
	/// </summary>
	/// <param name="hairStyleCode"></param>
	public void SetHairStyle(string hairStyleCode)
	{
		if (hairStyleCode != null)
		{
			// An unknown code makes FindIndex return -1, which the int overload treats as no
			// change. Null falls back to the default style.
			int hairStyleIndex = m_modelData.HairStyles.FindIndex(styleInfo => styleInfo.Code == hairStyleCode);
			SetHairStyle(hairStyleIndex);
		}
		else
		{
			SetHairStyle(m_modelData.DefaultHairStyleIndex);
		}
	}

	/// <summary>
	/// 髪色をNo指定でセットする
	/// </summary>
	/// <param name="hairColorIndex"></param>
	public void SetHairColor(int hairColorIndex)
	{
		// Out-of-range indexes, including -1 from the default or from an unknown name, leave the
		// colour unchanged.
		if (hairColorIndex < 0 ||
		    hairColorIndex >= m_modelData.HairColors.Count)
			return;

		m_currentHairColor = m_modelData.HairColors [hairColorIndex];
		LoadTextures();
	}

	/// <summary>
	/// 髪色を色名指定でセットする
	/// </summary>
	/// <param name="hairColorName"></param>
	public void SetHairColor(string hairColorName)
	{
		int hairColorIndex = m_modelData.HairColors.FindIndex(styleInfo => styleInfo.Name == hairColorName);
		SetHairColor(hairColorIndex);
	}

	/// <summary>
	/// ドレスをコード指定でセットする
	/// </summary>
	/// <param name="dressCode"></param>
	public void SetDress(string dressCode)
	{
		if (dressCode != null)
		{
			// An unknown code logs an error and keeps the current dress. Null logs and applies the
			// default index, which does nothing when it is -1.
			int dressIndex = m_modelData.Dresses.FindIndex(dressInfo => dressInfo.Code == dressCode);
			if (dressIndex < 0)
			{
				Debug.LogError("指定のドレスがL2Dモデルに定義されていません。 : " + dressCode);
				return;
			}
			SetDress(dressIndex);
		}
		else
		{
			Debug.LogError("ドレスCodeが null のためデフォルトドレスを選択します");
			SetDress(m_modelData.DefaultDressIndex);
		}
	}

	/// <summary>
	/// ドレスをNo指定でセットする
	/// </summary>
	/// <param name="dressIndex"></param>
	public void SetDress(int dressIndex)
	{
		if (dressIndex < 0)
		{
			return;
		}
		// The dress selects a DressParts entry through DressPartsIndex. That entry's parts are
		// shown and all other dress parts hidden.
		int partsIndex = m_modelData.Dresses [dressIndex].DressPartsIndex;
		List<string> showParts = m_modelData.DressParts [partsIndex].DressPartsIDs;
		List<string> hideParts = m_dressPartsIDs.Except(showParts).ToList();

		ShowParts(showParts);
		HideParts(hideParts);
		// The motion pose is reapplied afterwards, so any part named both by a pose and a dress
		// ends in the pose's state.
		PartsToggleByMotion(m_currentMotionIndex);
		// m_currentDress is set before LoadTextures so the dress texture fills its slot.
		m_currentDress = m_modelData.Dresses[dressIndex];
	
		LoadTextures();
	}

	/// <summary>
	/// フェードイン・フェードアウト中のパーツをフェードさせる
	/// </summary>
	private void FadeParts()
	{
		if (m_fadeParts.Count == 0)
		{
			return;
		}

		// 完了したフェードパーツを格納するリスト
		List<string> deleteKeyList = new List<string>();

		foreach (KeyValuePair<string, FadeInfo> pair in m_fadeParts)
		{
			string partsID = pair.Key;
			FadeInfo fadeInfo = pair.Value;

			// opacityを算出
			float opacity = fadeInfo.CurrentValue;
			// Opacity moves toward 1 for fade-in or 0 for fade-out at FADE_SPEED per second. At 60
			// fps that is 0.05 a frame, so a full fade takes about 20 frames, a third of a second.
			if (fadeInfo.Direction)
			{
				opacity += Time.deltaTime * FADE_SPEED;
				if (opacity >= 1.0f)
				{
					// あと完了したを記録する
					opacity = 1.0f;
					deleteKeyList.Add(partsID);
				}
			}
			else
			{
				opacity -= Time.deltaTime * FADE_SPEED;
				if (opacity <= 0.0f)
				{
					// あと完了したを記録する
					opacity = 0.0f;
					deleteKeyList.Add(partsID);
				}
			}

			// FadeInfo is a class, so this updates the entry stored in the dictionary.
			fadeInfo.CurrentValue = opacity;

			// opacity更新
			m_live2DModel.setPartsOpacity(partsID, opacity);
		}

		// 追跡が不要になったフェードパーツを削除する
		foreach (string id in deleteKeyList)
		{
			// Finished parts are removed after the loop, because removing from a Dictionary while
			// enumerating it would throw.
			m_fadeParts.Remove(id);
		}
	}

	/// <summary>
	/// 指定パーツをフェードインさせる
	/// </summary>
	/// <param name="targetPartsIDs"></param>
	private void FadeInParts(List<string> targetPartsIDs)
	{
		foreach (string id in targetPartsIDs)
		{
			// Both branches start from the part's current opacity, so reversing a fade continues
			// from where it stands instead of jumping.
			if (m_fadeParts.ContainsKey(id))
			{
				// 現在のopacityを保存し、方向を入れ替える。
				m_fadeParts[id].CurrentValue = m_live2DModel.getPartsOpacity(id);
				m_fadeParts[id].Direction = true;
			}
			else
			{
				// フェードアウトをフェードインに変更する場合で、現在のアルファを引き継ぎたいのでCurrentValueを現在の値にしておく
				m_fadeParts[id] = new FadeInfo()
				{
					CurrentValue = m_live2DModel.getPartsOpacity(id),
					Direction = true,
				};
			}
		}
	}

	/// <summary>
	/// 指定パーツをフェードアウトさせる
	/// </summary>
	/// <param name="targetPartsIDs"></param>
	private void FadeOutParts(List<string> targetPartsIDs)
	{
		foreach (string id in targetPartsIDs)
		{
			if (m_fadeParts.ContainsKey(id))
			{
				// 現在のopacityを保存し、方向を入れ替える。
				m_fadeParts[id].CurrentValue = m_live2DModel.getPartsOpacity(id);
				m_fadeParts[id].Direction = false;
			}
			else
			{
				// フェードインをフェードアウトに変更する場合で、現在のアルファを引き継ぎたいのでCurrentValueを現在の値にしておく
				m_fadeParts[id] = new FadeInfo()
				{
					CurrentValue = m_live2DModel.getPartsOpacity(id),
				};
			}
		}
	}

	/// <summary>
	/// モーションが制御する全パーツID
	/// </summary>
	/// <returns></returns>
	private List<string> GetMotionPartsIDs()
	{
		List<string> idsList = new List<string>();
		foreach (Live2DModelData.Pose pose in m_modelData.Poses)
		{
			foreach (string partsId in pose.PartsIDs)
			{
				idsList.Add(partsId);
			}
		}

		// The list is the union of all pose part IDs with duplicates dropped. PartsToggleByMotion
		// hides this set minus the chosen pose.
		List<string> distinctedIDsList = idsList.Distinct().ToList();

		return distinctedIDsList;
	}

	/// <summary>
	/// 髪が制御する全パーツID
	/// </summary>
	/// <returns></returns>
	private List<string> GetHairPartsIDs()
	{
		List<string> idsList = new List<string>();
		foreach (Live2DModelData.HairStyleInfo style in m_modelData.HairStyles)
		{
			foreach (string partsId in style.HairStylePartsIDs)
			{
				idsList.Add(partsId);
			}
		}

		// The list is the union of all hair-style part IDs, used to hide styles other than the
		// chosen one.
		List<string> distinctedIDsList = idsList.Distinct().ToList();

		return distinctedIDsList;
	}

	/// <summary>
	/// ドレスが制御する全パーツID
	/// </summary>
	/// <returns></returns>
	private List<string> GetDressPartsIDs()
	{
		List<string> idsList = new List<string>();
		foreach (Live2DModelData.DressPartsInfo style in m_modelData.DressParts)
		{
			foreach (string partsId in style.DressPartsIDs)
			{
				idsList.Add(partsId);
			}
		}

		// The list is the union of all dress part IDs, used to hide dress parts other than the
		// chosen one.
		List<string> distinctedIDsList = idsList.Distinct().ToList();

		return distinctedIDsList;
	}

	/// <summary>
	/// キャラクターの目の高さを求める（首振り用）
	/// </summary>
	/// <param name="pos"></param>
	/// <returns></returns>
	private bool GetHeadPosition(out Vector2 pos)
	{
		// Uses the first collision flagged IsHead.
		Live2DModelData.CollisionInfo head = m_modelData.Collisions.Find(c => c.IsHead);
		
		float minX, maxX, minY, maxY;
		GetCollisionRect(head.PartID, out minX, out maxX, out minY, out maxY);
		// Returns the centre of the head part's rectangle. If the part ID is missing from the
		// model, the bounds stay 0 and the centre is (0,0).
		pos = new Vector2((minX + maxX)/2, (minY + maxY)/2);
		return true;
	}

	/// <summary>
	/// モデルの位置の設定
	/// </summary>
	[Serializable]
	public class ModelTransform
	{
		public float XOffset = 396;
		public float YOffset = 330;
	}

	/// <summary>
	/// 髪色
	/// </summary>
	public enum HairColorEnum
	{
		/// <summary>
		/// SetHairStyle casts these values to HairColors indexes.
		/// </summary>
		Gold = 0, // 金
		Blue = 1, // 青
		Green = 2, // 緑
		Brown = 3, // 茶
		Black = 4, // 黒
	}

	/// <summary>
	/// 髪型
	/// </summary>
	public enum HairStyleEnum
	{
		Twintail = 0, // ツインテール
		Straight = 1, // ストレート
		Medium = 2, // ミディアム
		UpStyle = 3, // アップスタイル
		Sidetail = 4, // サイドテール
	}

	/// <summary>
	/// Live2Dのタッチ状態
	/// </summary>
	private enum L2DTouchState
	{
		TouchBegan,
		TouchContinue,
		TouchEnd,
		/// <summary>
		/// NotTouch is the starting and resting state.
		/// </summary>
		NotTouch,
	}

	/// <summary>
	/// フェード中の情報
	/// </summary>
	public class FadeInfo
	{
		/// <summary>
		/// 現在値
		/// </summary>
		public float CurrentValue;

		/// <summary>
		/// 方向(trueならフェードイン、falseならフェードアウト)
		/// </summary>
		public bool Direction;
	}

	/// <summary>
	/// L2Dモデルデータ
	/// </summary>
	[Serializable]
	public class Live2DModelData
	{
		public string PrincessTypeCode;

		public TextAsset L2DModel;
		public List<string> TextureNames = new List<string>();
		/// <summary>
		/// LoadTextures overwrites Textures from TextureNames at runtime.
		/// </summary>
		[HideInInspector]
		public List<Texture2D> Textures = new List<Texture2D>();
		public List<Pose> Poses;
		public List<MotionInfo> Motions = new List<MotionInfo>();
		public List<HairStyleInfo> HairStyles;
		public int DefaultHairStyleIndex;
		public List<HairColorInfo> HairColors;
		/// <summary>
		/// With -1, State_SetDefault applies no hair colour. DefaultDressIndex works the same way
		/// for dresses.
		/// </summary>
		public int DefaultHairColorIndex = -1;
		public List<DressPartsInfo> DressParts = new List<DressPartsInfo>();
		public List<DressInfo> Dresses = new List<DressInfo>();
		public int DefaultDressIndex = -1;
		public List<AccessoryInfo> Accessories;
		public List<string> DefaultAccessoryCodes;
		public List<CollisionInfo> Collisions;

		/// <summary>
		/// モーションデータを返す
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public MotionInfo GetMotion(int index)
		{
			// Returns null when no entry has that MotionIndex, which PlayMotion turns into an
			// error.
			return Motions.Find(a => a.MotionIndex == index);
		}

		/// <summary>
		/// ポーズデータ
		/// </summary>
		[Serializable]
		public class Pose
		{
			/// <summary>
			/// コメント
			/// </summary>
			public string Comment;

			/// <summary>
			/// 表示するパーツIDリスト
			/// </summary>
			public List<string> PartsIDs;
		}

		/// <summary>
		/// モーションデータ
		/// </summary>
		[Serializable]
		public class MotionInfo
		{
			/// <summary>
			/// コメント
			/// </summary>
			public string Comment;

			/// <summary>
			/// モーションIndex
			/// </summary>
			public int MotionIndex;

			/// <summary>
			/// ポーズIndex
			/// </summary>
			public int PoseIndex;

			/// <summary>
			/// モーション
			/// </summary>
			public TextAsset L2DMotion;

			/// <summary>
			/// テストボタンの非表示フラグ
			/// </summary>
			public bool IsHideTestButton;
		}

		/// <summary>
		/// 髪型データ
		/// </summary>
		[Serializable]
		public class HairStyleInfo
		{
			/// <summary>
			/// コメント
			/// </summary>
			public string Comment;

			/// <summary>
			/// 髪型コード
			/// </summary>
			public string Code;

			/// <summary>
			/// 髪型に含むパーツリスト
			/// </summary>
			public List<string> HairStylePartsIDs;

			/// <summary>
			/// この髪型に対応する髪色
			/// </summary>
			public HairColorEnum HairColor;
		}

		/// <summary>
		/// 髪色データ
		/// </summary>
		[Serializable]
		public class HairColorInfo
		{
			/// <summary>
			/// コメント
			/// </summary>
			public string Comment;

			/// <summary>
			/// 髪色名
			/// </summary>
			public string Name;

			/// <summary>
			/// 髪色に対応するテクスチャ
			/// </summary>
			public TextureInfo HairColorTexture;
		}

		/// <summary>
		/// テクスチャデータ
		/// </summary>
		[Serializable]
		public class TextureInfo
		{
			/// <summary>
			/// テクスチャのインデックス
			/// </summary>
			public int Index;
			
			/// <summary>
			/// テクスチャ名
			/// </summary>
			public string TextureName;

			/// <summary>
			/// テクスチャ
			/// </summary>
			private Texture2D m_cache;
			public Texture2D Texture
			{
				get
				{
					// Loads on first access and keeps the result. A null load leaves the cache
					// empty, so the next access tries again.
					if (m_cache == null)
					{
						m_cache = PersistentAssetLoader.GetLive2DTexture(TextureName);
					}

					return m_cache;
				}
			}
		}

		/// <summary>
		/// アクセサリー中身
		/// </summary>
		[Serializable]
		public class AccessoryInfo
		{
			/// <summary>
			/// コメント
			/// </summary>
			public string Comment;

			/// <summary>
			/// アクセサリーのタイプ
			/// </summary>
			public MstItem.AccessoryTypeEnum Type;

			/// <summary>
			/// アクセサリーコード
			/// </summary>
			public string Code;

			/// <summary>
			/// アクセサリーに含むパーツリスト
			/// </summary>
			public List<string> AccessoryPartsIDs;

			/// <summary>
			/// アクセサリーに対応するテクスチャ
			/// </summary>
			public TextureInfo AccessoryTexture;
		}
	
		/// <summary>
		/// ドレスパーツ情報
		/// </summary>
		[Serializable]
		public class DressPartsInfo
		{
			/// <summary>
			/// コメント
			/// </summary>
			public string Comment;

			/// <summary>
			/// ドレスパーツリスト
			/// </summary>
			public List<string> DressPartsIDs;
		}

		/// <summary>
		/// ドレス情報
		/// </summary>
		[Serializable]
		public class DressInfo
		{
			/// <summary>
			/// コメント
			/// </summary>
			public string Comment;

			/// <summary>
			/// ドレスコード
			/// </summary>
			public string Code;

			/// <summary>
			/// DressPartsInfoのインデックス
			/// </summary>
			public int DressPartsIndex;

			/// <summary>
			/// ドレスに対応するテクスチャ
			/// </summary>
			public TextureInfo DressTexture;
		}

		/// <summary>
		/// 判定領域情報
		/// </summary>
		[Serializable]
		public class CollisionInfo
		{
			/// <summary>
			/// コメント
			/// </summary>
			public string Comment;

			/// <summary>
			/// 判定パーツID
			/// </summary>
			public string PartID;

			/// <summary>
			/// タッチパートの種類
			/// </summary>
			public MstPrincessWord.TouchPartEnum TouchPart;

			/// <summary>
			/// 頭部かどうか
			/// </summary>
			public bool IsHead;
		}
	}
}
