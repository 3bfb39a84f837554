/*
 * Wraps a dictionary describing an object, copying its "spatial", "attributes" and "layerName"
 * entries into read-only properties when each key is present.
 */
using System.Collections.Generic;

namespace Quaderex
{
	public class ObjectHolder
	{ 

		public string LayerName { get; private set; }

		public string Spatial { get; private set; }

		public Dictionary<string, object> Attributes { get; private set; }

		public string FaultDetail { get; private set; }


		internal ObjectHolder(Dictionary<string, object> fobject)
		{
			// Each key is checked first, so a missing entry leaves its property null instead of
			// throwing.
			if (fobject.ContainsKey("spatial"))
			{
				Spatial = (string) fobject["spatial"];
			}
			if (fobject.ContainsKey("attributes"))
			{
				Attributes = (Dictionary<string, object>) fobject["attributes"];
			}
			if (fobject.ContainsKey("layerName"))
			{
				LayerName = (string) fobject["layerName"];
			}
		}

		public override string ToString()
		{
			// Layer name is left out of this text.
			return "[ObjectHolder:" + Spatial + "," + Attributes + "]";
		}
	}

}
