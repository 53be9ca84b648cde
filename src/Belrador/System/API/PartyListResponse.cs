/*
 * Reads the server's party lineup. Each PartyInfo gives a party index and up to three unit ids,
 * one per order slot, and ToParty resolves those ids through a caller-supplied function into Units
 * placed at slots 1 to 3. ToParties does this for a whole array, using the same function for every
 * party.
 */
using System;
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
    public class PartyListResponse : APIResponse
    {
        /// <summary>
        /// response data
        /// </summary>
        private PartyInfo[] data;

        #region Properties
        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <value>The data.</value>
        public PartyInfo[] Data {
            get { return this.data; }
            // The private setter lets outside code read the array but not replace it; data has no
            // initializer, so it is null until filled.
            private set { data = value; }
        }
        #endregion

        public override string ToString ()
        {
            return string.Format ("[PartyListResponse: data={0}]", this.data.ToStrings ().Join (","));
        }
         
        /// <summary>
        /// パーティ情報
        /// </summary>
        public class PartyInfo
        {
            /// <summary>
            /// index
            /// </summary>
            private int party_index;
            /// <summary>
            /// order1
            /// </summary>
            private int order1;
            /// <summary>
            /// order2
            /// </summary>
            private int order2;
            /// <summary>
            /// order3
            /// </summary>
            private int order3;

            #region Properties
            public int PartyIndex {
                get { return this.party_index; }
                set { party_index = value; }
            }
            public int Order1 {
                get { return this.order1; }
                set { order1 = value; }
            }
            public int Order2 {
                get { return this.order2; }
                set { order2 = value; }
            }
            public int Order3 {
                get { return this.order3; }
                set { order3 = value; }
            }
            #endregion
            
            public override string ToString ()
            {
                return string.Format ("[PartyInfo: party_index={0}, order1={1}, order2={2}, order3={3}]", this.party_index, this.order1, this.order2, this.order3);
            }

            /// <summary>
            /// memberFunc maps a unit id to a Unit and must not return null, because each result's
            /// PartyIndex is read at once.
            /// </summary>
            public Party ToParty (Func<int, Unit> memberFunc) {
                Party p = new Party ();
                p.Index = this.PartyIndex;

                // An order of 0 or below marks an empty slot, and memberFunc is not called for it.
                // For example, order1=12, order2=0, order3=7 puts unit 12 in slot 1 and unit 7 in
                // slot 3, leaving slot 2 empty.
                if (this.order1 > 0) {
                    var unit = memberFunc (this.order1);
                    // PartyIndex and OrderInParty are written only when not already positive, so a
                    // unit keeps earlier values even if they differ from this party; the change is
                    // made on the object memberFunc returned.
                    if (unit.PartyIndex <= 0) {
                        unit.PartyIndex = this.PartyIndex;
                    }
                    if (unit.OrderInParty <= 0) {
                        unit.OrderInParty = 1;
                    }
                    p.AddMemberAt (1, unit);
                }
                if (this.order2 > 0) {
                    var unit = memberFunc (this.order2);
                    if (unit.PartyIndex <= 0) {
                        unit.PartyIndex = this.PartyIndex;
                    }
                    if (unit.OrderInParty <= 0) {
                        unit.OrderInParty = 2;
                    }
                    p.AddMemberAt (2, unit);
                }
                if (this.order3 > 0) {
                    var unit = memberFunc (this.order3);
                    if (unit.PartyIndex <= 0) {
                        unit.PartyIndex = this.PartyIndex;
                    }
                    if (unit.OrderInParty <= 0) {
                        unit.OrderInParty = 3;
                    }
                    p.AddMemberAt (3, unit);
                }
                return p;
            }
        }
    }

    /// <summary>
    /// Party info extensions.
    /// </summary>
    public static class PartyInfoExtensions {

        /// <summary>
        /// Tos the parties.
        /// </summary>
        /// <returns>The parties.</returns>
        /// <param name="partyInfo">Party info.</param>
        /// <param name="findMemberFunc">Find member func.</param>
        public static Party[] ToParties (this PartyListResponse .PartyInfo[] partyInfo, Func<int, Unit> findMemberFunc)
        {
            // parties[i] comes from partyInfo[i]. If memberFunc returns the same Unit instance for
            // two parties, the first party processed sets its PartyIndex and the second leaves it
            // unchanged.
            return Array.ConvertAll<PartyListResponse .PartyInfo,Party>
            (
                partyInfo,
                p => p.ToParty (findMemberFunc)
            );
        }
    }
}
