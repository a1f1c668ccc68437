/*
 * Protobuf contract for a player account: id, names, email, creation time, guest and online flags,
 * current room id, avatar, color index and profile fields. Room stores these in its Members,
 * MembersDisconnected and Creator, and ChangeStatus matches them by Id only, so two User objects
 * with the same Id count as the same player there.
 */
using System;
using System.Linq;
using System.Text;
using System.Linq.Expressions;
using ProtoBuf;

namespace LidgrenServer
{
    [ProtoContract()]
	public class User
    {
		[ProtoMember(1)]
        public Guid Id {get;set;}

		[ProtoMember(2)]
        public String Name {get;set;}

        [ProtoMember(3)]
        public String Email {get; set;}

		[ProtoMember(4)]
        public DateTime TimeCreation {get;set;}

		[ProtoMember(5)]
        public Boolean IsGuest {get;set;}

		[ProtoMember(6)]
        public Boolean IsOnline {get;set;}

        [ProtoMember(7)]
        public Guid RoomId { get; set; }

        [ProtoMember(8)]
        public int avatar_id { get; set; }

        [ProtoMember(9)]
        public String Fullname { get; set; }

        [ProtoMember(10)]
        public String FacebookId { get; set; }

        [ProtoMember(11)]
        public String Gender { get; set; }

        [ProtoMember(12)]
        public int colorIndex { get; set; }

        /// <summary>
        /// Prints six fields, each on its own line, with no newline after the last; room, avatar,
        /// color and profile fields are left out.
        /// </summary>
        public override string ToString() {
            StringBuilder user = new StringBuilder("");
            user.Append("Id:" + Id + "\n");
            user.Append("Name:" + Name + "\n");
            user.Append("Email:" + Email + "\n");
            user.Append("TimeCreation:" + TimeCreation + "\n");
            user.Append("IsGuest:" + IsGuest + "\n");
            user.Append("IsOnline:" + IsOnline);
            return user.ToString();
        }
    }
}
