/*
 * Declares static Shoutcast cache storage: one station list, one genre list, and station lists
 * keyed by genre object or by string, plus a string stored per station.
 */
using ValviVik.Teldevik.Network.WebService.Shoutcast;
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace App
{
	internal static class ShoutcastCache
	{
	    /// <summary>
	    /// Starts with '&amp;', so it can only be appended to a URL that already has a query
	    /// string.
	    /// </summary>
	    private const string Url = "&mt=audio/mpeg";
	    private static StationList _stations;
	    private static GenreList _genres;

	    private static readonly Dictionary<Genre, StationList> GenreStations =
	        new Dictionary<Genre, StationList>();
	    private static readonly Dictionary<string, StationList> GenreStationsGuided =
	        new Dictionary<string, StationList>();
	    private static readonly Dictionary<Station, string> StationEncodings =
	        new Dictionary<Station, string>();
	}
}
