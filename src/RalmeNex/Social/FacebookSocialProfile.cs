/*
 * An immutable Facebook profile: the ID and name parts are stored as given, and a 100×100 FBImage
 * is created only when a photo URL is present; otherwise Photo stays null.
 */
using UnityEngine;

namespace RalmeNex.Social
{
	public class FacebookSocialProfile: ISocialProfile
	{
		public FacebookSocialProfile (string id, string firstName, string lastName, string photoUrl)
		{
			Id = id;
			Firstname = firstName;
			Lastname = lastName;
			if (!string.IsNullOrEmpty(photoUrl))
				Photo = new FBImage(photoUrl, 100, 100);
		}

		public string Id { get; private set; }
		public string Firstname { get; private set; }
		public string Lastname { get; private set; }
		/// <summary>
		/// Joined with a single space even when a part is missing; for example, "Ann" with a null
		/// last name gives "Ann ".
		/// </summary>
		public string Fullname { get { return string.Format("{0} {1}", Firstname, Lastname); } }
		public ISocialNetworkImage Photo { get; private set; }

		public bool HasMobile { get { return false; } }
		public bool IsAppUser { get { return false; } }
	}
}
