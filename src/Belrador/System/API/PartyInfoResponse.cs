/*
 * Turns party details sent by the server into game objects. Each ResponseData is one party with an
 * index and an array of member entries; GetUnits converts each MemberInfo into a Unit, and ToParty
 * puts those units into a new Party at slots numbered from 1, in array order. Each MemberInfo
 * looks up its master unit record by code on first use and keeps it. ToUnit then combines that
 * record's names, skills, cost and attributes with the member's own level, stats, weapon and skill
 * codes.
 */
using System;
using Belrador.System.API.Common;
using Belrador.System.API.Internal;
using System.Collections.Generic;

namespace Belrador.System.API
{
    public class PartyInfoResponse : APIResponse
    {
        /// <summary>
        /// response data
        /// </summary>
        private ResponseData[] data = new ResponseData[0];

        #region Properties
        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        /// <value>The data.</value>
        public ResponseData[] Data {
            // data starts as an empty array, so ToString has an array to work with before anything
            // is assigned.
            get { return this.data; }
            set { data = value; }
        }
        #endregion

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents the current <see cref="Belrador.System.API.PartyInfoResponse"/>.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents the current <see cref="Belrador.System.API.PartyInfoResponse"/>.</returns>
        public override string ToString ()
        {
            return string.Format ("[PartyDetailResponse: data={0}]", this.data.ToStrings ().Join (","));
        }

        public class ResponseData : APIResponseData{
            /// <summary>
            /// index
            /// </summary>
            private int index;
            /// <summary>
            /// members info
            /// </summary>
            private MemberInfo[] members;

            #region Properties
            /// <summary>
            /// Gets or sets the index.
            /// </summary>
            /// <value>The index.</value>
            public int Index {
                get { return this.index; }
                set { index = value; }
            }
            /// <summary>
            /// Gets or sets the members.
            /// </summary>
            /// <value>The members.</value>
            public MemberInfo[] Members {
                get { return this.members; }
                set { members = value; }
            }
            #endregion

            /// <summary>
            /// Builds new Unit objects on every call, one per member in array order. members must
            /// be non-null, and each member needs a resolvable master record and a weapon (see
            /// ToUnit).
            /// </summary>
            public Unit[] GetUnits () {
                // Capacity is preset to the member count, so the list never grows.
                List<Unit> units = new List<Unit> (members.Length);

                foreach (var member in members) {
                    units.Add (member.ToUnit ());
                }

                return units.ToArray ();
            }

            /// <summary>
            /// Returns a <see cref="System.String"/> that represents the current <see cref="Belrador.System.API.PartyInfoResponse.ResponseData"/>.
            /// </summary>
            /// <returns>A <see cref="System.String"/> that represents the current <see cref="Belrador.System.API.PartyInfoResponse.ResponseData"/>.</returns>
            public override string ToString ()
            {
                // members is read without a null check here as well.
                return string.Format ("[ResponseData: index={0}, members={1}]", this.index, this.members.ToStrings ().Join (","));
            }

            /// <summary>
            /// パーティーに変換
            /// </summary>
            /// <returns>The party.</returns>
            public Party ToParty () {
                // Slots are 1-based: with three members, units[0], units[1] and units[2] go to
                // slots 1, 2 and 3. No upper limit is applied here, and unlike
                // PartyListResponse.PartyInfo.ToParty, this sets neither PartyIndex nor
                // OrderInParty on the units.
                Party party = new Party ();
                party.Index = this.Index;
                // Units
                Unit[] units = this.GetUnits ();
                for (int i = 0; i < units.Length; i++) {
                    party.AddMemberAt (i+1, units [i]);
                }

                return party;
            }

            /// <summary>
            /// One member entry: the server-side stats, level, codes and weapon of a unit, plus a
            /// cached master record resolved from MstUnitCode.
            /// </summary>
            public class MemberInfo{
                /// <summary>
                /// unit_id
                /// </summary>
                private int unit_id;
                /// <summary>
                /// hp
                /// </summary>
                private int hp;
                /// <summary>
                /// attack
                /// </summary>
                private int attack;
                /// <summary>
                /// defense
                /// </summary>
                private int defense;
                /// <summary>
                /// speed
                /// </summary>
                private int speed;
                /// <summary>
                /// user id
                /// </summary>
                private int user_id;
                /// <summary>
                /// unit lv
                /// </summary>
                private int unit_lv;
                /// <summary>
                /// mst_unit_code
                /// </summary>
                private string mst_unit_code;
                /// <summary>
                /// job_skill_code
                /// </summary>
                private string job_skill_code;
                /// <summary>
                /// leader_skill_code
                /// </summary>
                private string leader_skill_code;
                /// <summary>
                /// param sequence
                /// </summary>
                private int sequence;

                /// <summary>
                /// weapoon
                /// </summary>
                private WeaponInfo weapon;

                /// <summary>
                /// Cache behind the MstUnit property; it starts null and is filled on the first
                /// read that finds a record.
                /// </summary>
                MstUnit mMstUnit;

                #region Properties
                public int UnitId {
                    get { return this.unit_id; }
                    set { unit_id = value; }
                }
                public int Hp {
                    get { return this.hp; }
                    set { hp = value; }
                }
                public int Attack {
                    get { return this.attack; }
                    set { attack = value; }
                }
                public int Defense {
                    get { return this.defense; }
                    set { defense = value; }
                }
                public int Speed {
                    get { return this.speed; }
                    set { speed = value; }
                }
                public int UserId {
                    get { return this.user_id; }
                    set { user_id = value; }
                }
                public int UnitLv {
                    get { return this.unit_lv; }
                    set { unit_lv = value; }
                }
                public string MstUnitCode {
                    get { return this.mst_unit_code; }
                    set { mst_unit_code = value; }
                }
                public string JobSkillCode {
                    get { return this.job_skill_code; }
                    set { job_skill_code = value; }
                }
                public string LeaderSkillCode {
                    get { return this.leader_skill_code; }
                    set { leader_skill_code = value; }
                }
                public int Sequence {
                    get { return this.sequence; }
                    set { sequence = value; }
                }

                /// <summary>
                /// ToUnit reads MstItemCode from this weapon, so a member with a null weapon cannot
                /// be converted.
                /// </summary>
                public WeaponInfo PartyWeapon {
                    get { return this.weapon; }
                    set { this.weapon = value; }
                }

                public MstUnit MstUnit {
                    get {
                        // The lookup repeats on every read while FindByCode keeps returning null.
                        // Once a record is cached, changing MstUnitCode does not refresh it, so
                        // the old record stays in use.
                        if (this.mMstUnit == null) {
                            mMstUnit = MstUnit.FindByCode (this.MstUnitCode);
                        }
                        return this.mMstUnit;
                    }
                }
                #endregion

                /// <summary>
                /// Every master-derived value below is read through the MstUnit property; if no
                /// record matches MstUnitCode, the first such access throws NullReferenceException.
                /// </summary>
                public Unit ToUnit ()
                {
                    // Positional order: the attack default, combo and run codes, then the defense
                    // default and cure codes from the master record, then the member's own job and
                    // leader skill codes.
                    EntrySkill skill = new EntrySkill (
                        this.MstUnit.AttackSkillCodes.Default,
                        this.MstUnit.AttackSkillCodes.Combo,
                        this.MstUnit.AttackSkillCodes.Run,
                        this.MstUnit.DefenseSkillCodes.Default,
                        this.MstUnit.DefenseSkillCodes.Cure,
                        this.JobSkillCode,
                        this.LeaderSkillCode
                    );

                    // The order is level, cost, attack, defense, hp, speed, gauge, which differs
                    // from this class's field order, where hp comes first. Speed and the master
                    // SpGauge are passed as float, e.g. speed 120 becomes 120f.
                    Parameter param = new Parameter (this.UnitLv, 
                        this.MstUnit.Cost, 
                        this.Attack, 
                        this.Defense, 
                        this.Hp, 
                        (float)this.Speed, 
                        (float)this.MstUnit.SpGauge);
    
                    // Only the job id, rarity and element type come from the master record; 8, 10,
                    // 1 and 1 are the same for every member.
                    AttributeData ad = new AttributeData (
                        MstUnit.MstJob.Id,
                        8, 
                        10, 
                        MstUnit.Rarity, 
                        MstUnit.ElementType,
                        1, 
                        1
                    );

                    // Names, bundle name and battle AI code come from the master record, and the
                    // weapon item code comes from PartyWeapon. UnitId is passed, while UserId and
                    // Sequence are not, and the last three arguments are the constants false, -1
                    // and -1.
                    Unit u = new Unit (this.MstUnit.FirstName,
                        this.MstUnit.LastName,
                        this.MstUnit.BundleName,
                        this.MstUnitCode,
                        this.PartyWeapon.MstItemCode,
                        this.MstUnit.BattleAICode,
                        skill,
                        param,
                        ad,
                        this.UnitId,
                        false,
                        -1,
                        -1
                    );
                    return u;
                }

                public override string ToString ()
                {
                    // Covers every scalar field; the weapon and the cached master record are not
                    // printed.
                    return string.Format ("[MemberInfo: unit_id={0}, hp={1}, attack={2}, defense={3}, speed={4}, user_id={5}, unit_lv={6}, mst_unit_code={7}, job_skill_code={8}, leader_skill_code={9}, sequence={10}]", this.unit_id, this.hp, this.attack, this.defense, this.speed, this.user_id, this.unit_lv, this.mst_unit_code, this.job_skill_code, this.leader_skill_code, this.sequence);
                }
            
            }
        }
    }
}
