using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using ProtoBuf;
using Lidgren.Network;

namespace LidgrenServer
{
    //A Room object for client to Create And keep track of game
    [ProtoContract]
    public class Room
    {
        //Room id
        [ProtoMember(1)]
        public Guid Id { get; set; }

        //Name of the room
        [ProtoMember(2)]
        public string Name { get; set; }

        //Members in the room (A list that may contain null)
        [ProtoMember(3)]
        public List<User> Members { get; set; }

        //Whether that player is ready or not (A list that may contain null)
        [ProtoMember(4)]
        public List<bool> Status { get; set; }

        //Creator of the room
        [ProtoMember(5)]
        public User Creator { get; set; }

        //time when the room was created
        [ProtoMember(6)]
        public DateTime TimeCreation { get; set; }

        //Whether this room is available or not (HasStarted/ etc...)
        [ProtoMember(7)]
        public bool IsOpen { get; set; }

        //members that has disconnected 
        [ProtoMember(8)]
        public List<User> MembersDisconnected { get; set; }

        /// <summary>
        /// A byte, so the limit ranges from 0 to 255.
        /// </summary>
        [ProtoMember(9)]
        public byte maxPlayer {get; set; }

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
        /// It has no ProtoMember, so it is never sent. Every deserialized copy starts again at 0.
        /// </summary>
        public int nPlayerLoaded = 0;

        //Contructor
        public Room()
        {
            // protobuf-net runs this constructor before filling members, so these lists are never
            // null, even when nothing arrived for them.
            Members = new List<User>();
            Status = new List<bool>();
            MembersDisconnected = new List<User>();
            humanConfig = new List<bool>();
        }

        //Toggle ready status of an user in the game
        public void ChangeStatus(User user)
        {
            // Status[i] belongs to Members[i], so the two lists must stay the same length. Null
            // seats are skipped, matching is by Id, and a user not in the room changes nothing.
            int index = 0;
            foreach (User curUser in Members)
            {
                if (curUser != null && curUser.Id == user.Id)
                {
                    Status[index] = !Status[index];
                }
                index++;
            }
        }

        //serialize data room
        public byte[] Serialize()
        {
            byte[] result;
            using (var m = new MemoryStream())
            {
                Serializer.Serialize(m, this);
                result = m.ToArray();
            }
            return result;
        }

        //deserialize room
        public static Room Deserialize(byte[] userByte)
        {
            Room result;
            using (var m = new MemoryStream(userByte))
                result = Serializer.Deserialize<Room>(m);
            return result;
        }

        //for printing out purpose
        public override string ToString()
        {
            StringBuilder result = new StringBuilder();
            result.Append("Id:" + this.Id + "\n");
            result.Append("Name:" + this.Name + "\n");
            result.Append("Creator:" + this.Creator + "\n");
            // Status is read at the same index as each non-null member. Disconnected members are
            // numbered again from 0, under the same label.
            for (int index = 0; index < Members.Count; index++)
            {
                if (Members[index] != null)
                {
                    result.Append("Members Online" + index + ":" + Members[index] + "\n");
                    result.Append("Ready? " + index + ":" + Status[index] + "\n");
                }
                else
                {
                    result.Append("Members Online" + index + ": is empty\n");
                }
            }
            for (int index = 0; index < MembersDisconnected.Count; index++)
            {
                result.Append("Members Online" + index + ":" + MembersDisconnected[index] + "\n");
            }
            result.Append("TimeCreation:" + this.TimeCreation + "\n");
            result.Append("IsOpen:" + IsOpen);
            return result.ToString();
        }

        //count the number of current players
        public int GetMembersSize()
        {
            // Counts occupied seats only, so [a, null, b] gives 2, while Members.Count would give
            // 3.
            int result = 0;
            foreach (User curUser in Members)
            {
                if (curUser != null)
                {
                    result++;
                }
            }
            return result;
        }
    }
}
