/*
 * Holds the master data download as one compressed byte array and expands it on demand. Unzip
 * hands the bytes to MasterUnzippedData.ExtractMastersFromZipData, which decompresses them with
 * Zip.Unzip and unpacks the result with a MessagePack ObjectPacker into one object holding a
 * version string and an array per master table. Nothing is expanded before Unzip is called, and no
 * result is cached, so every call decompresses and unpacks again. A DEBUG-only helper can write
 * already decompressed bytes to the temporary cache directory.
 */
using System;
using Belrador.System.API.Internal;
using System.IO;
using MsgPack;
using Belrador.System.Crypt;
using System.Collections.Generic;

namespace Belrador.System.API
{
    public class MasterResponse : APIResponse
    {
        /// <summary>
        /// response result data
        /// </summary>
        private ResponseData data;

        #region Properties
        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        /// <value>The data.</value>
        public ResponseData Data {
            get { return this.data; }
            set { data = value; }
        }
        #endregion

        #region ToString()
        /// <summary>
        /// Returns a <see cref="System.String"/> that represents the current <see cref="Belrador.System.API.MasterResponse"/>.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents the current <see cref="Belrador.System.API.MasterResponse"/>.</returns>
        public override string ToString ()
        {
            // Reports only the compressed size: a 2048-byte blob prints "MsterResponse {", "  size
            // [2048]" and "}" joined by newlines. The data check runs first, so a missing data
            // object and a missing blob both print "(null)" instead of throwing.
            List<string> result = new List<string>();
            result.Add ("MsterResponse {");
            if((this.data != null)&&(this.Data.ZippedMasters!=null)){
                result.Add ("  size [" + this.Data.ZippedMasters.Length + "]");
            }else{
                result.Add ("  (null)");
            }
            result.Add ("}");
            return string.Join ("\n", result.ToArray());
        }
        #endregion

        /// <summary>
        /// マスターデータ取得コマンドレスポンスデータのModel
        /// </summary>
        public class ResponseData : APIResponseData
        {
            /// <summary>
            /// 圧縮されたマスターデータ
            /// </summary>
            private byte[] masters;

            #region Properties
            /// <summary>
            /// 圧縮されたマスターデータ
            /// </summary>
            public byte[] ZippedMasters {
                // Returns the stored array itself, so edits made by a caller also change what
                // Unzip later expands.
                get { return this.masters; }
                set { masters = value; }
            }
            #endregion
            
            /// <summary>
            /// 圧縮されたデータを展開して返却します。
            /// </summary>
            /// <returns>展開されたマスターデータ一式</returns>
            public MasterUnzippedData Unzip ()
            {
                // Returns a new MasterUnzippedData on each call; the blob is passed on as is, with
                // no null or size check.
                return MasterUnzippedData.ExtractMastersFromZipData (this.masters);
            }
        }
    }

    /// <summary>
    /// Master unzipped data.
    /// </summary>
    public class MasterUnzippedData {
        /// <summary>
        /// None of these fields has an initializer, so each table stays null unless the unpacker or
        /// a setter assigns it.
        /// </summary>
        private String version;
        private MstUnit[] mst_units;
        private MstEnemy[] mst_enemies;
        private MstPrincess[] mst_princesses;
        private MstQuest[] mst_quests;
        private MstContent[] mst_contents;
        private MstGimmick[] mst_gimmicks;
        private MstGacha[] mst_gachas;
        private MstBattleAI[] mst_battle_ais;
        private MstGrowth[] mst_growth;
        private MstGrowthDetail[] mst_growth_details;
        private MstShop[] mst_shops;
        private MstStage[] mst_stages;
        private MstSkill[] mst_skills;
        private MstSkillSpecial[] mst_skill_specials;
        private MstItem[] mst_items;
        private MstPrincessWord[] mst_princess_words;
        private MstPrincessWordDetail[] mst_princess_word_details;
        private MstShortStory[] mst_short_stories;
        private MstEvolveMaterial[] mst_evolve_materials;
        private MstEvolveRecipe[] mst_evolve_recipes;
        private MstLoginBonus[] mst_login_bonuses;

        #region Properties
        /// <summary>
        /// Property getters return the stored arrays directly, and setters replace them without any
        /// check.
        /// </summary>
        public String Version {
            get { return version; }
            set { version = value; }
        }

        public MstUnit[] MstUnits {
            get { return mst_units; }
            set { mst_units = value; }
        }

        public MstPrincess[] MstPrincesses {
            get { return mst_princesses; }
            set { mst_princesses = value; }
        }

        public MstQuest[] MstQuests {
            get { return mst_quests; }
            set { mst_quests = value; }
        }

        public MstEnemy[] MstEnemies {
            get { return mst_enemies; }
            set { mst_enemies = value; }
        }

        public MstContent[] MstContents {
            get { return mst_contents; }
            set { mst_contents = value; }
        }

        public MstGimmick[] MstGimmicks {
            get { return mst_gimmicks; }
            set { mst_gimmicks = value; }
        }

        public MstGacha[] MstGachas {
            get { return this.mst_gachas; }
            set { this.mst_gachas = value; }
        }

        public MstBattleAI[] MstBattleAIs {
            get { return this.mst_battle_ais; }
            set { this.mst_battle_ais = value; }
        }

        /// <summary>
        /// MstGrowths reads and writes the singular-named field mst_growth.
        /// </summary>
        public MstGrowth[] MstGrowths {
            get { return this.mst_growth; }
            set { this.mst_growth = value; }
        }

        public MstGrowthDetail[] MstGrowthDetails {
            get { return this.mst_growth_details; }
            set { this.mst_growth_details = value; }
        }

        public MstShop[] MstShops {
            get { return this.mst_shops; }
            set { this.mst_shops = value; }
        }

        public MstStage[] MstStages {
            get { return this.mst_stages; }
            set { this.mst_stages = value; }
        }

        public MstSkill[] MstSkills {
            get { return this.mst_skills; }
            set { this.mst_skills = value; }
        }

        public MstSkillSpecial[] MstSkillSpecials {
            get { return this.mst_skill_specials; }
            set { this.mst_skill_specials = value; }
        }

        public MstItem[] MstItems {
            get { return this.mst_items; }
            set { this.mst_items = value; }
        }

        public MstPrincessWord[] MstPrincessWords {
            get { return this.mst_princess_words; }
            set { this.mst_princess_words = value; }
        }

        public MstPrincessWordDetail[] MstPrincessWordDetails {
            get { return this.mst_princess_word_details; }
            set { this.mst_princess_word_details = value; }
        }

        public MstShortStory[] MstShortStories {
            get { return this.mst_short_stories; }
            set { this.mst_short_stories = value; }
        }

        public MstEvolveMaterial[] MstEvolveMaterials {
            get { return this.mst_evolve_materials; }
            set { this.mst_evolve_materials = value; }
        }

        public MstEvolveRecipe[] MstEvolveRecipes {
            get { return this.mst_evolve_recipes; }
            set { this.mst_evolve_recipes = value; }
        }

        public MstLoginBonus[] MstLoginBonuses {
            get { return this.mst_login_bonuses; }
            set { this.mst_login_bonuses = value; }
        }
        #endregion

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents the current <see cref="Belrador.System.API.MasterUnzippedData"/>.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents the current <see cref="Belrador.System.API.MasterUnzippedData"/>.</returns>
        public override string ToString ()
        {
            // Prints the Length of 15 of the 21 tables, one per line; version and the enemy,
            // special skill, short story, evolve material, evolve recipe and login bonus tables
            // are left out. Every printed table must be non-null, since reading Length on a null
            // array throws.
            List<string> result = new List<string>();
            result.Add ("MsterResponse {");
            result.Add ("  mst_units.Length: [" + this.mst_units.Length + "]");
            result.Add ("  mst_princess.Length: [" + this.mst_princesses.Length + "]");
            result.Add ("  mst_quests.Length: [" + this.mst_quests.Length + "]");
            result.Add ("  mst_contents.Length: [" + this.mst_contents.Length + "]");
            result.Add ("  mst_gimmicks.Length: [" + this.mst_gimmicks.Length + "]");
            result.Add ("  mst_gachas.Length: [" + this.mst_gachas.Length + "]");
            result.Add ("  mst_battle_ais: [" + this.mst_battle_ais.Length + "]");
            result.Add ("  mst_growth: [" + this.mst_growth.Length + "]");
            result.Add ("  mst_growth_details: [" + this.mst_growth_details.Length + "]");
            result.Add ("  mst_shops: [" + this.mst_shops.Length + "]");
            result.Add ("  mst_stages.Length: [" + this.mst_stages.Length + "]");
            result.Add ("  mst_skills: [" + this.mst_skills.Length + "]");
            result.Add ("  mst_items.Length: [" + this.mst_items.Length + "]");
            result.Add ("  mst_princess_words.Length: [" + this.mst_princess_words.Length + "]");
            result.Add ("  mst_princess_word_details.Length: [" + this.mst_princess_word_details.Length + "]");
            result.Add ("}");
            // Lines are joined with "\n", and the result has no trailing newline.
            return string.Join ("\n", result.ToArray());
        }

        #region 圧縮マスターデータを展開する
        /// <summary>
        /// 圧縮されたデータを展開して返却します。
        /// </summary>
        /// <returns>展開されたマスターデータ一式</returns>
        public static MasterUnzippedData ExtractMastersFromZipData (byte[] zipped)
        {
            // zip展開
            byte[] unzipped = Zip.Unzip (zipped);

            // While Unpack runs, the caller's compressed array and the full decompressed array are
            // both still referenced, so both sit in memory next to the object being built.
            ObjectPacker packer = new ObjectPacker (true);
            // The unpacked object is returned without checking version or any table, and the
            // decompressed bytes are not kept.
            MasterUnzippedData masters = packer.Unpack<MasterUnzippedData> (unzipped);

            // Attention			
            // ここでで展開した後のデータのデバッグ保存は行わない。
            // 圧縮前のデータを保存すると容量が大きすぎてエラーになる。
            return masters;
        }

        /// <summary>
        /// (デバッグ時のみ)
        /// zip展開後のマスターデータを保存します。
        /// </summary>
        [global::System.Diagnostics.Conditional ("DEBUG")]
        public static void SaveUnzippedMasterData (byte[] unzippedMasterData)
        {			
            // Conditional("DEBUG") removes every call to this method, arguments included, from
            // builds compiled without the DEBUG symbol. ExtractMastersFromZipData does not call
            // it, so a caller must pass the decompressed bytes itself. FileMode.Create replaces
            // any earlier file, so only the latest save remains.
            string filePath = Path.Combine (RuntimeInfo.TemporaryCachePath, "UnzippedMasterData.bin");
            using (FileStream fs = new FileStream (filePath, FileMode.Create)) {
                // FileMode.Create has already created or emptied the file by the time this runs,
                // so a null array throws here and leaves an empty file behind.
                fs.Write (unzippedMasterData, 0, unzippedMasterData.Length);
                fs.Close ();
            }
        }
        #endregion
    }
    
}
