using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using ProtoBuf;

namespace LidgrenServer
{
    //A pair of values that can be serialized
    [ProtoContract]
    public class Tuple<T1,T2>
    {
        // First item in Tuple
        [ProtoMember(1)]
        public T1 First { get; set; }

        //Second item in Tuple
        [ProtoMember(2)]
        public T2 Second { get; set; }


        //Constructor 1
        public Tuple()
        {

        }

        //Constructor 2
        public Tuple(T1 first, T2 second)
        {
            // Inside LidgrenServer this type hides System.Tuple, so pairs sent over the wire use
            // this class.
            First = first;
            Second = second;
        }
        
    }
}
