/*
 * Generic pair with a protobuf contract; inside this namespace an unqualified Tuple resolves to
 * this class rather than System.Tuple.
 */
using System;
using ProtoBuf;

namespace LidgrenServer
{
    [ProtoContract()]
    public class Tuple<T1,T2>
    {
		[ProtoMember(1)]
        public T1 First {get;set;}
		[ProtoMember(2)]
        public T2 Second {get;set;}

		/// <summary>
		/// Parameterless constructor used when the serializer creates an instance before filling
		/// its properties.
		/// </summary>
		public Tuple(){
		
		}

        public Tuple(T1 first, T2 second)
        {
            this.First = first;
            this.Second = second;
        }
    }  
}
