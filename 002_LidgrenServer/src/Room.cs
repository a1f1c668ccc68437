/*
 * Lobby room state exchanged with protobuf: identity, creator, game settings and member lists.
 * Members and Status are parallel lists indexed by slot, where a null entry in Members marks an
 * empty slot and Status holds that slot's ready flag. ChangeStatus, ToString and GetMembersSize
 * all walk Members by slot and rely on Status having an entry for each occupied index.
 * MembersDisconnected is kept separately from the slot lists.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using System.Text;
using System.Linq.Expressions;
using ProtoBuf;

namespace LidgrenServer {
    [ProtoContract()]
    public class Room {

        [ProtoMember(1)]
        public Guid Id { get; set; }

        [ProtoMember(2)]
        public String Name { get; set; }

        [ProtoMember(3)]
        public List<User> Members { get; set; }

        [ProtoMember(4)]
        public List<Boolean> Status { get; set; }

        [ProtoMember(5)]
        public User Creator { get; set; }

        [ProtoMember(6)]
        public DateTime TimeCreation { get; set; }

        [ProtoMember(7)]
        public Boolean IsOpen { get; set; }

        [ProtoMember(8)]
        public List<User> MembersDisconnected { get; set; }

        [ProtoMember(9)]
        public byte maxPlayer { get; set; }

        [ProtoMember(10)]
        public int gameTurnDuration { get; set; }

        [ProtoMember(11)]
        public int map { get; set; }

        [ProtoMember(12)]
        public GovType govtype { get; set; }

        [ProtoMember(13)]
        public GovGoal govgoal { get; set; }

        [ProtoMember(14)]
        public int seed { get; set; }

        [ProtoMember(15)]
        public int gameTurn { get; set; }

        [ProtoMember(16)]
        public List<bool> humanConfig { get; set; }

        [ProtoMember(17)]
        public bool hasPassword { get; set; }

        /// <summary>
        /// Has no ProtoMember tag, so it is never serialized and stays local to the process holding
        /// this Room.
        /// </summary>
        public int nPlayerLoaded;
        /// <summary>
        /// Starts every list empty so the methods below can iterate without null checks.
        /// </summary>
        public Room() {
            Members = new List<User>();
            Status = new List<Boolean>();
            this.MembersDisconnected = new List<User>();
            humanConfig = new List<bool>();
        }

        /// <summary>
        /// Flips the ready flag of every slot whose user has user.Id. For Members [A, null, B] and
        /// Status [false, false, false], passing B sets Status[2] to true.
        /// </summary>
        public void ChangeStatus(User user) {
            int i = 0;
            foreach (User item in Members)
            {
                if (item != null)
                {
                    if (item.Id == user.Id)
                    {
                        this.Status[i] = !this.Status[i];
                    }
                }
                // Increments for null slots as well, keeping i aligned with the matching Status
                // index.
                i++;
            }
        }

        /// <summary>
        /// Lists each slot, printing the user and ready flag when occupied or an empty marker when
        /// null, then each disconnected member, creation time and open state.
        /// </summary>
        public override string ToString() {
            StringBuilder data = new StringBuilder();
            data.Append("Id:" + Id + "\n");
            data.Append("Name:" + Name + "\n");
            data.Append("Creator:" + Creator + "\n");
            for (int i = 0; i < Members.Count; i++) {
                if (Members[i] != null){
                    data.Append("Members Online" + i + ":" + Members[i] + "\n");
                    data.Append("Ready? " + i + ":" + Status[i] + "\n");
                } else {
                    data.Append("Members Online" + i + ": is empty" + "\n");
                }
            }
            for (int i = 0; i < this.MembersDisconnected.Count; i++) {
                data.Append("Members Online" + i + ":" + MembersDisconnected[i] + "\n");
            }
            data.Append("TimeCreation:" + TimeCreation + "\n");
            data.Append("IsOpen:" + IsOpen);
            return data.ToString();
        }

        /// <summary>
        /// Counts only non-null slots, so [A, null, B] gives 2 while Members.Count is 3.
        /// </summary>
        public int GetMembersSize() {
            int size = 0;
            foreach (User item in Members)
            {
                if (item!= null) {
                    size++;
                }
            }
            return size;
        }

    }
}
