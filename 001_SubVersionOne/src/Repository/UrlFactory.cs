/*
 * Builds VersionOne request URLs by joining the configured endpoint with fixed path segments.
 */
using System;
using SubVersionOne.Model;

namespace SubVersionOne.Repository
{
  static class UrlFactory
  {
    public static string Query(  IVersionOneSettings settings )
    {
      return String.Format( "{0}/query.v1", settings.Endpoint );
    }

    public static string Data(IVersionOneSettings settings, string asset, string oid)
    {
      // For example, endpoint E, asset Story and oid 1005 give E/rest-1.v1/Data/Story/1005.
      return String.Format("{0}/rest-1.v1/Data/{1}/{2}", settings.Endpoint, asset, oid);
    }
  }
}
