/*
 * Pairs a loaded XmlDocument with a scroll offset that starts at zero.
 */
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

namespace App
{
	internal static class XmlHelpers
	{
		public class XmlState
		{
			public XmlDocument Document;

			public Vector2 ScrollPosition = Vector2.zero;
		}
	}
}
