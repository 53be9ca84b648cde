/*
 * Shows the player's weapons as pages of up to WEAPON_DISP_MAX icons in an NGUI grid, with owned
 * and maximum counts, a page label and a sort label. Start waits for the base class, then asks
 * DataManager for the list. The list callback stores it, works out the page count and redraws
 * through DispWeaponIconSort. Every page change re-sorts by the current sort setting and rebuilds
 * the grid from scratch, while the sort dialog replaces the list and returns to the first page.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// 武器図鑑UI報制御クラス
/// </summary>
public class WeaponList : BelradorUIMain
{
		/// <summary>
		/// Icons per page, and also the divisor for the page count.
		/// </summary>
		private const int WEAPON_DISP_MAX = 54;
        // 表示アイテムアイコン表示グリッド
        [SerializeField] private UIGrid m_Grid;
        // 所持武器数
        [SerializeField] private UILabel m_WeaponListMax;
        // ページ表示用
		[SerializeField] private UILabel m_PageLabel;
        // ソート表示用
		[SerializeField] private UILabel m_SortLabel;
		[SerializeField] private GameObject m_LeftArrow;
		[SerializeField] private GameObject m_RightArrow;
		
		// アイテム一覧表示用パネル
        [SerializeField] private UIScrollView m_View;
        // 武器リスト
        private Weapon[] m_WeaponList;
        // ページ数
        private int m_Page = 0;
		
		private int m_PageMax = 0;
        // 表示する武器リスト
        private List<Weapon> m_DispWeaponList = new List<Weapon>();

		// Awake
        protected override void Awake()
        {
            base.Awake();
        }
		// Use this for initialization
		protected override IEnumerator Start () {
			yield return StartCoroutine(base.Start());

            DataManager.Instance.GetWeaponList(items =>
            {
                // 武器リストを保存
                m_WeaponList = items;
                // アイテムアイコン表示
                DispWeaponIcon(0);

				m_WeaponListMax.text = string.Format("{0}/{1}", m_WeaponList.Length, DataManager.Instance.User.MaxWeapons);

				m_Page = 0;
				// Zero-based index of the last page: 54 weapons give 0 (one page) and 55 give 1.
				// An empty list also gives 0, because C# integer division truncates toward zero.
				m_PageMax = ( m_WeaponList.Length - 1 ) / WEAPON_DISP_MAX;
				m_PageLabel.text = string.Format("{0}/{1}", m_Page + 1, m_PageMax + 1);
				// The arrows are switched on only when there is a second page; nothing here hides
				// them again.
				if (0 < m_PageMax)
				{
					m_LeftArrow.SetActive(true);
					m_RightArrow.SetActive(true);
				}
				// Sorts by the stored setting and redraws, replacing the unsorted icons drawn just
				// above.
				DispWeaponIconSort();


                CommonUIMain.Instance.ShowCommonUI(true, true, true);
            });
		}
        /// <summary>
        ///  ソートをかける
        /// </summary>
        private void DispWeaponIconSort()
        {
            string name, dirName;
            m_WeaponList = CommonUIMain.SortWeaponsByCurrentSetting(m_WeaponList, out name, out dirName);
            m_SortLabel.text = string.Format("{0} / {1}", name, dirName);

            DispWeaponIcon(m_Page);
        }

        /// <summary>
        /// アイコン表示
        /// </summary>
        /// <param name="page"> 表示ページ </param>
        private void DispWeaponIcon(int page)
        {
            DestoryIcon();

            //時短の為、参照アイテム数を絞る
            int begin = page * WEAPON_DISP_MAX;
            // Icons cover indices page*54 up to 54 more, or to the end of the list, e.g. page 1 of
            // 60 weapons shows indices 54 to 59. A page past the end returns here and leaves the
            // grid empty.
            if( begin >= m_WeaponList.Length ) return;

            int end = begin + WEAPON_DISP_MAX;
            if (end >= m_WeaponList.Length ) 
            {
                end = m_WeaponList.Length;
            }

            m_DispWeaponList.Clear();
            for ( int count = begin; count < end; ++count )
            {
				if( count >= m_WeaponList.Length ) break;
                m_DispWeaponList.Add(m_WeaponList[count]);
            }

            GameObject[] obj = ItemIcon.CreateInstance(m_DispWeaponList.ToArray(),gameObject);
            foreach( GameObject o in obj )
            {
				// Uigridの子要素に登録してローカル座標を設定
				m_Grid.AddChild( o.transform );
				o.transform.localScale = Vector3.one;
				// Sizes the collider to one grid cell so a touch anywhere in the cell reaches the
				// icon.
				o.GetComponent<BoxCollider>().size = new Vector3(m_Grid.cellWidth, m_Grid.cellHeight, 0);

                m_Grid.Reposition();
            }

			m_View.UpdateScrollbars();
			// Resets the scroll view's drag amount to 0,0 after the rebuild.
			m_View.SetDragAmount( 0, 0, false );
        }

        /// <summary>
        /// アイコン削除
        /// </summary>
        private void DestoryIcon()
        {
            // Children are detached before Destroy because Unity defers destruction to the end of
            // the frame; otherwise new icons would be laid out beside ones about to vanish.
            foreach (Transform child in m_Grid.GetChildList())
            {
                child.parent = null;
                Destroy(child.gameObject);
            }
        }

        /// <summary>
        /// 次アイテム一覧へ
        /// </summary>
		public void OnUnitListNextPage()
		{
			SoundManager.Instance.PlaySE( SoundManager.SE_02, false );
			m_Page++;
			// Wraps from the last page back to the first; the previous-page handler wraps the
			// other way.
			if( m_Page > m_PageMax ) m_Page = 0;
			DispWeaponIconSort();
			m_PageLabel.text = string.Format("{0}/{1}", m_Page + 1, m_PageMax + 1);
		}

        /// <summary>
        /// 前アイテム一覧へ
        /// </summary>
		public void OnUnitListPrevPage()
		{
			SoundManager.Instance.PlaySE( SoundManager.SE_02, false );
			m_Page--;
			if( m_Page < 0 ) m_Page = m_PageMax;
			DispWeaponIconSort();
			m_PageLabel.text = string.Format("{0}/{1}", m_Page + 1, m_PageMax + 1);
		}

        /// <summary>
        /// ソートウィンドウを開く
        /// </summary>
        public void OpenSortDialog()
        {
            SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
            // The callback receives the chosen field, direction and sorted array. It goes back to
            // page 0 and keeps the existing m_PageMax.
            CommonUIMain.OpenWeaponSortWindow(gameObject, m_WeaponList, (sortField, sortDir, sorted) =>
            {
                m_SortLabel.text = string.Format("{0} / {1}", sortField, sortDir);
                m_WeaponList = sorted;

                m_Page = 0;
                DispWeaponIcon(m_Page);
                m_PageLabel.text = string.Format("{0}/{1}", m_Page + 1, m_PageMax + 1);
            });
        }

		private void OnIconPressRelease()
		{
			
		}
}
