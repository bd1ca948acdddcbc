/*
 * Helpers for Facebook Graph data. One turns a parsed user dictionary into a
 * FacebookSocialProfile; the other builds the relative picture request path for a user id.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace RalmeNex.Social
{
    public class FBUtils
    {
        public FBUtils()
        {
        }

        /// <summary>
        /// Null input gives null. Every key and value is logged first. Missing id or name keys
        /// leave empty strings, and present values must be strings or the cast throws
        /// InvalidCastException.
        /// </summary>
        public static FacebookSocialProfile FacebookSocialProfileDict(IDictionary<string,object> dict)
        {
            if(dict == null)
            {
                return null;
            }
            foreach (var key in dict.Keys)
            {
                Debug.Log(key);
                Debug.Log(dict[key].ToString());
            }
            string id = string.Empty;
            string first_name = string.Empty;
            string last_name = string.Empty;
            string imgUrl = string.Empty;

            if(dict.ContainsKey("id"))
            {
                id = (string)dict["id"];
                Debug.Log("id " + id);
            }
            if(dict.ContainsKey("first_name"))
            {
                first_name = (string)dict["first_name"];
                Debug.Log("first_name " + first_name);
            }
            if(dict.ContainsKey("last_name"))
            {
                last_name = (string)dict["last_name"];
                Debug.Log("last_name " + last_name);
            }

            //photo {picture {data  height width is_silhouette url }}
            if(dict.ContainsKey("picture"))
            {
                // The URL is read from picture, then its data node, then url. Nested nodes are
                // expected to be Dictionary<string,object>, since the as casts yield null for
                // other types.
                Dictionary<string,object> pictureNode = dict["picture"] as Dictionary<string,object>;
                if(pictureNode.ContainsKey("data"))
                {
                    Dictionary<string,object> dataNode = pictureNode["data"] as  Dictionary<string,object>;
                    if(dataNode.ContainsKey("url"))
                    {
                        imgUrl = dataNode["url"] as string;
                    }
                }
            }

            return new FacebookSocialProfile(id, first_name, last_name, imgUrl);
        }

        /// <summary>
        /// Each non-null argument adds a query parameter, and redirect=false is always added. For
        /// id 123 with width 50 this returns "/123/picture?g&amp;width=50&amp;redirect=false".
        /// </summary>
        public static string GetPictureURL (string facebookID, int? width = null, int? height = null, string type = null)
        {
            string url = string.Format ("/{0}/picture", facebookID);
            string query = width != null ? "&width=" + width.ToString() : string.Empty;
            query += height != null ? "&height=" + height.ToString() : string.Empty;
            query += type != null ? "&type=" + type : string.Empty;
            query += "&redirect=false";
            if (query != string.Empty)
                url = string.Format ("{0}?g{1}", url, query);
            return url;
        }
    }
}
