/*
 * Serializable classes whose public fields match the keys of a calendar events response, so a
 * field-based JSON deserializer can fill them. A CalendarData holds feed metadata and an array of
 * Item entries, each with a creator, an organizer, start and end blocks, and recurrence rules.
 * Item turns its start and end blocks into DateTime values on demand.
 */
using System;
using UnityEngine;
using System.Globalization;

namespace App
{
	public static partial class CalendarModels
	{
		[Serializable]
		public class Creator
		{
			public string email;

			public string displayName;
		}

		[Serializable]
		public class Organizer
		{
			public string email;

			public string displayName;

			public bool self;
		}

		[Serializable]
		public class Start
		{
			public string dateTime;

			public string date;

			public string timeZone;
		}

		[Serializable]
		public class End
		{
			public string dateTime;

			public string date;

			public string timeZone;
		}

		[Serializable]
		public class Item
		{
			public string kind;

			public string etag;

			public string id;

			public string status;

			public string htmlLink;

			public string created;

			public string updated;

			public string summary;

			public string description;

			public string location;

			public CalendarModels.Creator creator;

			public CalendarModels.Organizer organizer;

			public CalendarModels.Start start;

			public CalendarModels.End end;

			public string[] recurrence;

			public string transparency;

			public string visibility;

			public string iCalUID;

			public int sequence;

			/// <summary>
			/// Uses start.dateTime when non-empty, else the all-day start.date. A value with an
			/// offset is converted to UTC; one without an offset is not converted and keeps an
			/// unspecified Kind. A null start throws NullReferenceException, and both strings null
			/// makes Parse throw.
			/// </summary>
			public DateTime StartTime
			{
				get
				{
					return DateTime.Parse(string.IsNullOrEmpty(start.dateTime) ? start.date : start.dateTime, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
				}
			}

			/// <summary>
			/// Same rule as StartTime, applied to the end block.
			/// </summary>
			public DateTime EndTime
			{
				get
				{
					return DateTime.Parse(string.IsNullOrEmpty(end.dateTime) ? end.date : end.dateTime, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
				}
			}
		}

		[Serializable]
		public class CalendarData
		{
			public string kind;

			public string etag;

			public string summary;

			public string description;

			public string updated;

			public string timeZone;

			public string accessRole;

			public string nextSyncToken;

			public CalendarModels.Item[] items;
		}
	}
}
