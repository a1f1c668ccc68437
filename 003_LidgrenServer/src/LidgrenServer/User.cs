/*
 * Describes a player as a protobuf contract with identity, profile, online state and the id of the
 * room the user is in, plus helpers that turn a User into bytes and back. Only members tagged with
 * ProtoMember are serialized. The Lidgren Connection field has no tag, so it is left out, and a
 * deserialized User comes back with Connection null.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using Lidgren.Network;
using ProtoBuf;

namespace LidgrenServer
{
    //A user class for players
    [ProtoContract]
    public class User
    {
        //User id
        [ProtoMember(1)]
        public Guid Id { get; set; }

        //Username
        [ProtoMember(2)]
        public string Name { get; set; }
        
        //Email
        [ProtoMember(3)]
        public string Email { get; set; }

        //Time User was created
        [ProtoMember(4)]
        public DateTime TimeCreation { get; set; }

        //Guest
        [ProtoMember(5)]
        public bool IsGuest { get; set; }  

        //Online Status
        [ProtoMember(6)]
        public bool IsOnline { get; set; }

        //User in roomId
        [ProtoMember(7)]
        public Guid RoomId { get; set; }

        [ProtoMember(8)]
        public int avatar_id { get; set; }

        [ProtoMember(9)]
        public string Fullname { get; set; }

        [ProtoMember(10)]
        public string FacebookId { get; set; }

        [ProtoMember(11)]
        public string Gender { get; set; }

        [ProtoMember(12)]
        public int colorIndex { get; set; }

    //this one need to be ignore during the serialize process
    public NetConnection Connection;



    //serialize user data
    public byte[] Serialize()
        {
            byte[] result;
            using (var m = new MemoryStream())
            {
                // Writes this instance's tagged members. An unset Guid or DateTime is still
                // written with its default value.
                Serializer.Serialize(m, this);
                result = m.ToArray();
            }
            return result;
        }

        //deserialize user data
        public static User Deserialize(byte[] userByte)
        {
            User result;
            // Builds a new User through the implicit parameterless constructor and fills only the
            // tags present in the bytes, so absent fields keep defaults such as Guid.Empty, null
            // strings and zero.
            using (var m = new MemoryStream(userByte))
                result = Serializer.Deserialize<User>(m);
            return result;
        }

        //print out user info
        public override string ToString()
        {
            // Prints only id, name, email, creation time and the guest and online flags, one per
            // line; room, avatar, color and profile fields are not shown.
            StringBuilder result = new StringBuilder();
            result.Append("Id:" + this.Id + "\n");
            result.Append("Name:" + this.Name + "\n");
            result.Append("Email:" + this.Email + "\n");
            result.Append("TimeCreation:" + this.TimeCreation + "\n");
            result.Append("IsGuest:" + IsGuest + "\n");
            result.Append("IsOnline:" + IsOnline);
            return result.ToString();
        }
    }
}
