/*
 * FlashCall writes an invoke element whose arguments AppendValue encodes recursively. It hands the
 * text to the control's CallFunction and decodes the reply with FromFlashResult. The two
 * recursions mirror each other over the same tags, with arrays and objects both holding property
 * elements keyed by id. The FlashCall_ wrappers only cast or convert that one decoded value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Security;
using System.Text;
using System.Xml;
using AxShockwaveFlashObjects;

namespace Quaderex
{
	/// <summary>
	/// Calls the movie by name through the ActiveX control's external-interface XML, and turns the
	/// XML values that the movie sends back into strings, boxed doubles, bools, null,
	/// List&lt;object&gt; and Dictionary&lt;string, object&gt;.
	/// </summary>
	internal static class FlashTools
	{
		internal static Object FlashCall(AxShockwaveFlash flashViewer, String methodName, List<Object> arguments, bool debug)
		{
			StringBuilder request = new StringBuilder();
			request.Append("<invoke name=\"").Append(SecurityElement.Escape(methodName)).Append("\" returntype=\"xml\"><arguments>");
			if(arguments != null)
			{
				foreach(Object argument in arguments)
					AppendValue(request, argument);
			}
			request.Append("</arguments></invoke>");
			// With debug on, the request, the raw reply and every decoded value element are
			// written to the console.
			if(debug)
				Console.WriteLine("FLASHCALL: " + request);
			String response = flashViewer.CallFunction(request.ToString());
			if(debug)
				Console.WriteLine("FLASHRESULT: " + response);
			// A null or empty reply gives null, which the wrappers turn into false, 0 or a null
			// array.
			if(String.IsNullOrEmpty(response))
				return null;
			XmlDocument doc = new XmlDocument();
			// With no resolver, parsing the reply fetches no external DTDs or entities.
			doc.XmlResolver = null;
			doc.LoadXml(response);
			return FromFlashResult(doc.DocumentElement, debug);
		}

		internal static String FlashCall_string(AxShockwaveFlash flashViewer, String methodName, List<Object> arguments, bool debug)
		{
			return (String)FlashCall(flashViewer, methodName, arguments, debug);
		}

		internal static bool FlashCall_bool(AxShockwaveFlash flashViewer, String methodName, List<Object> arguments, bool debug)
		{
			Object result = FlashCall(flashViewer, methodName, arguments, debug);
			// A null result gives false; any non-null value that is not a bool throws
			// InvalidCastException.
			return result != null && (bool)result;
		}

		internal static int FlashCall_int(AxShockwaveFlash flashViewer, String methodName, List<Object> arguments, bool debug)
		{
			Object result = FlashCall(flashViewer, methodName, arguments, debug);
			// Convert.ToInt32 rounds a double to the nearest even integer on ties: 2.5 gives 2,
			// 3.5 gives 4.
			return result == null ? 0 : Convert.ToInt32(result);
		}

		internal static double FlashCall_double(AxShockwaveFlash flashViewer, String methodName, List<Object> arguments, bool debug)
		{
			Object result = FlashCall(flashViewer, methodName, arguments, debug);
			return result == null ? 0 : Convert.ToDouble(result);
		}

		internal static String[] FlashCall_strings(AxShockwaveFlash flashViewer, String methodName, List<Object> arguments, bool debug)
		{
			List<Object> result = (List<Object>)FlashCall(flashViewer, methodName, arguments, debug);
			if(result == null)
				return null;
			// Each element is cast to string, so null elements stay null and numbers or bools
			// throw.
			return result.ConvertAll(value => (String)value).ToArray();
		}

		internal static Dictionary<String, Object> FlashCall_object(AxShockwaveFlash flashViewer, String methodName, List<Object> arguments, bool debug)
		{
			return (Dictionary<String, Object>)FlashCall(flashViewer, methodName, arguments, debug);
		}

		// Turns one value element (string, number, true, false, null, undefined, array, object)
		// into its .NET value.
		internal static Object FromFlashResult(XmlNode node, bool debug)
		{
			if(debug)
				Console.WriteLine("FLASHVALUE: " + node.OuterXml);
			switch(node.Name)
			{
				case "string":
					return node.InnerText;
				case "number":
					// The invariant culture makes "1.5" parse as one and a half whatever the
					// machine's locale.
					return Double.Parse(node.InnerText, CultureInfo.InvariantCulture);
				case "true":
					return true;
				case "false":
					return false;
				case "array":
					List<Object> list = new List<Object>();
					// The property ids are ignored, so list order is document order. For example
					// <array><property id="0"><string>a</string></property></array> gives ["a"].
					foreach(XmlNode property in node.ChildNodes)
						list.Add(FromFlashResult(property.FirstChild, debug));
					return list;
				case "object":
					Dictionary<String, Object> dictionary = new Dictionary<String, Object>();
					foreach(XmlNode property in node.ChildNodes)
						dictionary[property.Attributes["id"].Value] = FromFlashResult(property.FirstChild, debug);
					return dictionary;
				// null, undefined and any other tag decode to null.
				default:
					return null;
			}
		}

		/// <summary>
		/// The order of tests matters. A string is IEnumerable and would otherwise become an array
		/// of characters, and a dictionary is IEnumerable too, so both are tested before the
		/// IEnumerable branch.
		/// </summary>
		private static void AppendValue(StringBuilder xml, Object value)
		{
			if(value == null)
				xml.Append("<null/>");
			else if(value is String)
				xml.Append("<string>").Append(SecurityElement.Escape((String)value)).Append("</string>");
			else if(value is bool)
				xml.Append((bool)value ? "<true/>" : "<false/>");
			else if(value is IDictionary)
			{
				xml.Append("<object>");
				foreach(DictionaryEntry entry in (IDictionary)value)
				{
					xml.Append("<property id=\"").Append(SecurityElement.Escape(entry.Key.ToString())).Append("\">");
					AppendValue(xml, entry.Value);
					xml.Append("</property>");
				}
				xml.Append("</object>");
			}
			else if(value is IEnumerable)
			{
				xml.Append("<array>");
				int index = 0;
				foreach(Object element in (IEnumerable)value)
				{
					// Array elements get ids 0, 1, 2 and so on in enumeration order.
					xml.Append("<property id=\"").Append(index++).Append("\">");
					AppendValue(xml, element);
					xml.Append("</property>");
				}
				xml.Append("</array>");
			}
			else
				xml.Append("<number>").Append(Convert.ToDouble(value).ToString("R", CultureInfo.InvariantCulture)).Append("</number>");
		}
	}
}
