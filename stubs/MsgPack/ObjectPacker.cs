// Stand-in for msgpack-unity (MsgPack.ObjectPacker): packs with the MessagePack package, contractless (public members by name, string keys).
using MessagePack;
using MessagePack.Resolvers;

namespace MsgPack
{
	public class ObjectPacker
	{
		static readonly MessagePackSerializerOptions s_cOptions = MessagePackSerializerOptions.Standard.WithResolver(ContractlessStandardResolver.Instance);

		/// <summary>実行時の型で詰める</summary>
		public byte[] Pack(object o)
		{
			return MessagePackSerializer.Serialize(o == null ? typeof(object) : o.GetType(), o, s_cOptions);
		}

		public T Unpack<T>(byte[] buf)
		{
			return MessagePackSerializer.Deserialize<T>(buf, s_cOptions);
		}
	}
}
