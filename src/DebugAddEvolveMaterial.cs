/*
 * Lists every evolve recipe as a clickable label and asks the server to grant the materials of the
 * chosen one. Start runs as a coroutine: it reloads the user to show the name and clones the
 * template label once per recipe, pausing a frame between rows. It then destroys the template and
 * lays out the grid. A click stores its recipe in m_selectedRecipeData, which Submit reads; with
 * nothing chosen Submit shows an error dialog, otherwise it sends the recipe code and on success
 * lists the recipe's materials.
 */
using Belrador.System.API;
using Belrador.System.API.Common;
using UnityEngine;
using System.Collections;
using System;

public class DebugAddEvolveMaterial : MonoBehaviour {

	[SerializeField]
	private UILabel m_currentUser;

	[SerializeField]
	private UILabel m_selectedRecipe;

	[SerializeField]
	private UIGrid m_materialGrid;

	[SerializeField]
	private UILabel m_itemLabelTemplate;

	/// <summary>
	/// Null until the first row click; each later click replaces it.
	/// </summary>
	private MstEvolveRecipe m_selectedRecipeData;

	//============================================================

	private void Awake() {
	}

	private IEnumerator Start () {
		DataManager.Instance.ReloadUser( user => {
			m_currentUser.text = user.Name;
		}, null);
		
		yield return null;
		
		MstEvolveRecipe[] allRecipes = MstEvolveRecipe.FindAll();
		foreach (MstEvolveRecipe recipe in allRecipes) {
			GameObject unit = UnityEngine.Object.Instantiate(m_itemLabelTemplate.gameObject) as GameObject;
			unit.GetComponent<UILabel>().text = string.Format("[{0}] {1}=>{2}", recipe.Code, recipe.OriginMasterCode, recipe.EvolvedMasterCode);
			// Bind hands this row's recipe to the shared handler as a fixed value, so each button
			// selects its own recipe.
			EventDelegate.Set(unit.GetComponent<UIButton>().onClick, Bind(recipe, (MstEvolveRecipe mst)=>{
				this.m_selectedRecipeData = mst;
				this.m_selectedRecipe.text = string.Format("[{0}] {1}=>{2}", mst.Code, mst.OriginMasterCode, mst.EvolvedMasterCode);
				Debug.Log("*** select : " + mst.Code);
			}));
			m_materialGrid.AddChild(unit.transform);
			unit.transform.localScale = Vector3.one;
			
			yield return null;
		}
		
		UnityEngine.Object.DestroyObject(m_itemLabelTemplate.gameObject);
		m_materialGrid.Reposition();
	}

	private void Update () {
		
	}

	public void Submit() {
		Debug.Log( m_selectedRecipeData );
		if( m_selectedRecipeData == null ) {
			ErrorDialog.OpenErrorDialog( gameObject, "error", "付与するアイテムを選択してください", null );
			return;
		}
		// API実行
		string recipeCode = m_selectedRecipeData.Code;
		// recipeCode is copied before the request, and the completion dialog names that copy.
		Server.Instance.DebugAddEvolveRecipeMaterials( m_selectedRecipeData.Code, (EmptyResponse res)=>{
			Debug.Log( "res: " + res );

			// Adds a 'code x count' line for each of the five slots whose code is non-null, in
			// slot order; with only slots 1 and 3 set, the message gets two lines.
			string str = string.Empty;
			if (m_selectedRecipeData.MaterialCode1 != null) { str += m_selectedRecipeData.MaterialCode1 + " x " + m_selectedRecipeData.MaterialNum1 + "\n"; }
			if (m_selectedRecipeData.MaterialCode2 != null) { str += m_selectedRecipeData.MaterialCode2 + " x " + m_selectedRecipeData.MaterialNum2 + "\n"; }
			if (m_selectedRecipeData.MaterialCode3 != null) { str += m_selectedRecipeData.MaterialCode3 + " x " + m_selectedRecipeData.MaterialNum3 + "\n"; }
			if (m_selectedRecipeData.MaterialCode4 != null) { str += m_selectedRecipeData.MaterialCode4 + " x " + m_selectedRecipeData.MaterialNum4 + "\n"; }
			if (m_selectedRecipeData.MaterialCode5 != null) { str += m_selectedRecipeData.MaterialCode5 + " x " + m_selectedRecipeData.MaterialNum5 + "\n"; }

			ErrorDialog.OpenErrorDialog( gameObject, "処理完了", string.Format("レシピ[{0}]に必要な素材を付与しました。\n{1}", recipeCode, str), null );
			
		});
	}

	public void Back() {
		SysLoad.SceneLoad("OtherFeaturesMenu");
	}

	private EventDelegate.Callback Bind<T>(T param, Action<T> lambda) {
		return ()=> lambda(param);
	}
}
