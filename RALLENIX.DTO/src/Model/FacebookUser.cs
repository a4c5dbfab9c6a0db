/*
 * Protobuf contracts for social profile data, many with snake_case member names. FacebookUser is
 * the root of a profile and nests lists of Work, Language, Education and similar id-and-name
 * pairs. It also holds a Picture that wraps a Data entry for the avatar, a PageLikes that wraps
 * the liked FacebookPage list, and feed and group lists. FacebookPage, FacebookGroup and
 * FacebookEvent each carry their own news list of FacebookPost, and SearchResultFb bundles lists
 * of these kinds as one search answer. Each contract numbers its members from 1, and on the wire a
 * field is known only by that number, not by its name.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;


namespace RALLENIX.DTO.Model
{
    /// <summary>
    /// Root profile record. Members 1 to 12 are virtual and the rest are not. No list is
    /// initialized, so an empty list and a null list both serialize to nothing and come back as
    /// null after a round trip.
    /// </summary>
    [ProtoContract]
    public class FacebookUser
    {
        [ProtoMember(1)]
        public virtual String Id { get; set; }

        [ProtoMember(2)]
        public virtual String name { get; set; }

        [ProtoMember(3)]
        public virtual String FirstName { get; set; }

        [ProtoMember(4)]
        public virtual String LastName { get; set; }

        /// <summary>
        /// Kept as raw text, so no date parsing or validation happens here; AgeRange is text as
        /// well.
        /// </summary>
        [ProtoMember(5)]
        public virtual String Birthday { get; set; }

        [ProtoMember(6)]
        public virtual String Email { get; set; }

        [ProtoMember(7)]
        public virtual String BIO { get; set; }

        [ProtoMember(8)]
        public virtual String Link { get; set; }

        [ProtoMember(9)]
        public virtual String Username { get; set; }

        [ProtoMember(10)]
        public virtual String Gender { get; set; }

        [ProtoMember(11)]
        public virtual String Locale { get; set; }

        [ProtoMember(12)]
        public virtual String AgeRange { get; set; }

        /// <summary>
        /// Kept as text, unlike CommentTM.created_time, which is a nullable DateTime.
        /// </summary>
        [ProtoMember(13)]
        public string updated_time { get; set; }

        [ProtoMember(14)]
        public bool verified { get; set; }

        [ProtoMember(15)]
        public string website { get; set; }

        /// <summary>
        /// An int here, while FacebookEvent.timezone is a string, so the two do not copy into each
        /// other directly.
        /// </summary>
        [ProtoMember(16)]
        public int timezone { get; set; }

        [ProtoMember(17)]
        public string political { get; set; }

        [ProtoMember(18)]
        public string relationship_status { get; set; }

        /// <summary>
        /// Each Work entry nests Employer, Location2 and Position id-and-name pairs plus a text
        /// start date.
        /// </summary>
        [ProtoMember(19)]
        public List<Work> work { get; set; }

        [ProtoMember(20)]
        public List<Language> languages { get; set; }

        /// <summary>
        /// Plain strings, unlike the neighbouring lists, which hold small id-and-name objects.
        /// </summary>
        [ProtoMember(21)]
        public List<string> interested_in { get; set; }

        [ProtoMember(22)]
        public List<InspirationalPeople> inspirational_people { get; set; }

        [ProtoMember(23)]
        public Hometown hometown { get; set; }

        [ProtoMember(24)]
        public List<FavoriteTeam> favorite_teams { get; set; }

        [ProtoMember(25)]
        public List<Education> education { get; set; }

        /// <summary>
        /// avatar
        /// </summary>
        [ProtoMember(26)]
        public Picture picture { get; set; }

        /// <summary>
        /// Wrapped in PageLikes, so the liked pages sit one level down at likes.data, and either
        /// level may be null.
        /// </summary>
        [ProtoMember(27)]
        public PageLikes likes { get; set; }

        [ProtoMember(28)]
        public List<FacebookPost> feed { get; set; }

        [ProtoMember(29)]
        public List<FacebookGroup> groups { get; set; }
    }

    /// <summary>
    /// Avatar payload reached through Picture.data: an image url and an is_silhouette flag.
    /// </summary>
    [ProtoContract]
    public class Data
    {
        [ProtoMember(1)]
        public string url { get; set; }

        [ProtoMember(2)]
        public bool is_silhouette { get; set; }
    }

    [ProtoContract]
    public class Image
    {
        public int height { get; set; }

        public string source { get; set; }

        public int width { get; set; }
    }

    [ProtoContract]
    public class ImageList
    {
        public List<Image> images { get; set; }

        public string created_time { get; set; }

        public string id { get; set; }
    }

    /// <summary>
    /// Wrapper whose single data list holds the pages; it is used for FacebookUser.likes.
    /// </summary>
    [ProtoContract]
    public class PageLikes
    {
        [ProtoMember(1)]
        public List<FacebookPage> data { get; set; }
    }

    /// <summary>
    /// Shared by FacebookUser, FacebookPage and FacebookEvent. The image address is at
    /// picture.data.url, and both picture and data may be null.
    /// </summary>
    [ProtoContract]
    public class Picture
    {
        [ProtoMember(1)]
        public Data data { get; set; }
    }

    /// <summary>
    /// Same two-field id-and-name layout as Year, Concentration, Hometown and the other small
    /// reference types here. Their encoded bytes look alike, so only the declared property type
    /// decides which class a field decodes into.
    /// </summary>
    [ProtoContract]
    public class School
    {
        [ProtoMember(1)]
        public string id { get; set; }

        [ProtoMember(2)]
        public string name { get; set; }
    }

    [ProtoContract]
    public class Year
    {
        [ProtoMember(1)]
        public string id { get; set; }

        [ProtoMember(2)]
        public string name { get; set; }
    }

    [ProtoContract]
    public class Concentration
    {
        [ProtoMember(1)]
        public string id { get; set; }

        [ProtoMember(2)]
        public string name { get; set; }
    }

    /// <summary>
    /// One schooling entry: a School, a type text, a Year and a list of Concentration pairs.
    /// </summary>
    [ProtoContract]
    public class Education
    {
        [ProtoMember(1)]
        public School school { get; set; }

        [ProtoMember(2)]
        public string type { get; set; }

        [ProtoMember(3)]
        public Year year { get; set; }

        [ProtoMember(4)]
        public List<Concentration> concentration { get; set; }
    }

    [ProtoContract]
    public class FavoriteTeam
    {
        [ProtoMember(1)]
        public string id { get; set; }

        [ProtoMember(2)]
        public string name { get; set; }
    }

    [ProtoContract]
    public class Hometown
    {
        [ProtoMember(1)]
        public string id { get; set; }

        [ProtoMember(2)]
        public string name { get; set; }
    }

    [ProtoContract]
    public class InspirationalPeople
    {
        [ProtoMember(1)]
        public string id { get; set; }

        [ProtoMember(2)]
        public string name { get; set; }
    }

    [ProtoContract]
    public class Language
    {
        [ProtoMember(1)]
        public string id { get; set; }

        [ProtoMember(2)]
        public string name { get; set; }
    }

    [ProtoContract]
    public class Location
    {
        [ProtoMember(1)]
        public string id { get; set; }

        [ProtoMember(2)]
        public string name { get; set; }
    }

    /// <summary>
    /// Id-and-name pair used as Work.employer.
    /// </summary>
    [ProtoContract]
    public class Employer
    {
        [ProtoMember(1)]
        public string id { get; set; }

        [ProtoMember(2)]
        public string name { get; set; }
    }

    /// <summary>
    /// Id-and-name pair used for Work.location, kept apart from Location, which
    /// FacebookPage.location uses.
    /// </summary>
    [ProtoContract]
    public class Location2
    {
        [ProtoMember(1)]
        public string id { get; set; }

        [ProtoMember(2)]
        public string name { get; set; }
    }

    [ProtoContract]
    public class Position
    {
        [ProtoMember(1)]
        public string id { get; set; }

        [ProtoMember(2)]
        public string name { get; set; }
    }

    /// <summary>
    /// One job entry of a profile; start_date stays text with no parsing.
    /// </summary>
    [ProtoContract]
    public class Work
    {
        [ProtoMember(1)]
        public Employer employer { get; set; }

        [ProtoMember(2)]
        public Location2 location { get; set; }

        [ProtoMember(3)]
        public Position position { get; set; }

        [ProtoMember(4)]
        public string start_date { get; set; }
    }

    [ProtoContract]
    public class CategoryList
    {
        [ProtoMember(1)]
        public string id { get; set; }

        [ProtoMember(2)]
        public string name { get; set; }
    }

    /// <summary>
    /// Cover image for pages and groups: a cover_id, integer offset_x and offset_y, and an image
    /// source.
    /// </summary>
    [ProtoContract]
    public class Cover
    {
        [ProtoMember(1)]
        public string cover_id { get; set; }

        [ProtoMember(2)]
        public int offset_x { get; set; }

        [ProtoMember(3)]
        public int offset_y { get; set; }

        [ProtoMember(4)]
        public string source { get; set; }
    }
    
    /// <summary>
    /// Three integer parking values, lot, street and valet, attached to a FacebookPage.
    /// </summary>
    [ProtoContract]
    public class Parking
    {
        [ProtoMember(1)]
        public int lot { get; set; }

        [ProtoMember(2)]
        public int street { get; set; }

        [ProtoMember(3)]
        public int valet { get; set; }
    }

    /// <summary>
    /// Page record. Its likes member is a plain count, unlike FacebookUser.likes, which is a
    /// PageLikes list, and news holds the page's posts.
    /// </summary>
    [ProtoContract]
    public class FacebookPage
    {
        [ProtoMember(1)]
        public string id { get; set; }

        [ProtoMember(2)]
        public string about { get; set; }

        [ProtoMember(3)]
        public bool can_post { get; set; }

        [ProtoMember(4)]
        public string category { get; set; }

        [ProtoMember(5)]
        public List<CategoryList> category_list { get; set; }

        /// <summary>
        /// checkins, likes, talking_about_count and were_here_count are ints and read as 0 when
        /// absent, so a missing count and a real zero look the same.
        /// </summary>
        [ProtoMember(6)]
        public int checkins { get; set; }

        [ProtoMember(7)]
        public Cover cover { get; set; }

        [ProtoMember(8)]
        public string description { get; set; }

        [ProtoMember(9)]
        public bool has_added_app { get; set; }

        [ProtoMember(10)]
        public bool is_community_page { get; set; }

        [ProtoMember(11)]
        public bool is_published { get; set; }

        [ProtoMember(12)]
        public int likes { get; set; }

        [ProtoMember(13)]
        public string link { get; set; }

        [ProtoMember(14)]
        public Location location { get; set; }

        [ProtoMember(15)]
        public string mission { get; set; }

        [ProtoMember(16)]
        public string name { get; set; }

        [ProtoMember(17)]
        public Parking parking { get; set; }

        [ProtoMember(18)]
        public string phone { get; set; }

        [ProtoMember(19)]
        public string products { get; set; }

        [ProtoMember(20)]
        public int talking_about_count { get; set; }

        [ProtoMember(21)]
        public string website { get; set; }

        [ProtoMember(22)]
        public int were_here_count { get; set; }

        [ProtoMember(23)]
        public Picture picture { get; set; }

        [ProtoMember(24)]
        public List<FacebookPost> news { get; set; }

        [ProtoMember(25)]
        public string icon { get; set; }

    }

    /// <summary>
    /// Group record with a cover, a privacy text, an Owner and a news list of posts, in the same
    /// way FacebookPage carries one.
    /// </summary>
    [ProtoContract]
    public class FacebookGroup
    {
        [ProtoMember(1)]
        public string id { get; set; }

        [ProtoMember(2)]
        public Cover cover { get; set; }

        [ProtoMember(3)]
        public string description { get; set; }

        [ProtoMember(4)]
        public string link { get; set; }

        [ProtoMember(5)]
        public string name { get; set; }

        [ProtoMember(6)]
        public string privacy { get; set; }

        [ProtoMember(7)]
        public Owner owner { get; set; }

        [ProtoMember(8)]
        public List<FacebookPost> news { get; set; }
    }

    /// <summary>
    /// One search answer split by kind into profiles, groups, pages, events and posts. None of the
    /// lists is initialized, so any of them may be null after deserializing.
    /// </summary>
    [ProtoContract]
    public class SearchResultFb
    {
        [ProtoMember(1)]
        public List<FacebookUser> profiles { get; set; }

        [ProtoMember(2)]
        public List<FacebookGroup> groups { get; set; }

        [ProtoMember(3)]
        public List<FacebookPage> pages { get; set; }

        [ProtoMember(4)]
        public List<FacebookEvent> events { get; set; }

        [ProtoMember(5)]
        public List<FacebookPost> posts { get; set; }
    }

    /// <summary>
    /// Place data: text address parts plus latitude and longitude as doubles, which read as 0 when
    /// absent.
    /// </summary>
    [ProtoContract]
    public class Venue
    {
        [ProtoMember(1)]
        public string id { get; set; }

        [ProtoMember(2)]
        public string city { get; set; }

        [ProtoMember(3)]
        public string country { get; set; }

        [ProtoMember(4)]
        public double latitude { get; set; }

        [ProtoMember(5)]
        public double longitude { get; set; }

        [ProtoMember(6)]
        public string street { get; set; }

        [ProtoMember(7)]
        public string zip { get; set; }
    }

    /// <summary>
    /// Event record. start_time, end_time, updated_time and timezone stay strings, location is a
    /// single text while venue carries the structured address and coordinates. id is member 13, so
    /// field numbers do not follow declaration importance; keep each number when reordering
    /// members.
    /// </summary>
    [ProtoContract]
    public class FacebookEvent
    {
        [ProtoMember(1)]
        public string description { get; set; }

        [ProtoMember(2)]
        public string end_time { get; set; }

        [ProtoMember(3)]
        public bool is_date_only { get; set; }

        [ProtoMember(4)]
        public bool can_post { get; set; }

        [ProtoMember(5)]
        public string location { get; set; }

        [ProtoMember(6)]
        public string name { get; set; }

        [ProtoMember(7)]
        public Owner owner { get; set; }

        [ProtoMember(8)]
        public string privacy { get; set; }

        [ProtoMember(9)]
        public string start_time { get; set; }

        [ProtoMember(10)]
        public string timezone { get; set; }

        [ProtoMember(11)]
        public string updated_time { get; set; }

        [ProtoMember(12)]
        public Venue venue { get; set; }

        [ProtoMember(13)]
        public string id { get; set; }

        [ProtoMember(14)]
        public Picture picture { get; set; }

        [ProtoMember(15)]
        public List<FacebookPost> news { get; set; }

        /// <summary>
        /// RSVP state kept as text; GroupTM.RsvpStatus is also a string.
        /// </summary>
        [ProtoMember(16)]
        public string rsvp_status { get; set; }
    }

    /// <summary>
    /// Declared without an access modifier, so it is internal to this assembly. Unlike the other
    /// types here, it uses int ids and a non-nullable DateTime CreatedTime.
    /// </summary>
    [ProtoContract]
    class FacebookMessage
    {
        [ProtoMember(1)]
        public virtual int FacebookMessageId { get; set; }

        [ProtoMember(2)]
        public virtual String Message { get; set; }

        [ProtoMember(3)]
        public virtual int SenderId { get; set; }

        [ProtoMember(4)]
        public virtual String SenderName { get; set; }

        [ProtoMember(5)]
        public virtual DateTime CreatedTime { get; set; }
    }
}
