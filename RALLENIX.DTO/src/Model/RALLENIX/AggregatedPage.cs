/*
 * Builds a consensus summary from several GeneralPage records. GetPopular gathers each field
 * across all pages into lists, then hands each list to a GetPopular* helper. Each helper groups
 * the values, takes the largest group and pairs a representative with a state string: all when
 * every value matches, nowhere when no two match, notAll otherwise. Strings group by value, jobs
 * by CompanyName, schools and high schools by Name, and addresses by City.
 */
using RALLENIX.DTO.Mongo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RALLENIX.DTO.Model.RALLENIX
{
    using School = global::RALLENIX.DTO.Mongo.School;
    public class AggregatedPage
    {
        /// <summary>
        /// Each property pairs the chosen value with its agreement state. A default pair has a null
        /// key and a null state.
        /// </summary>
        public KeyValuePair<string, string> FirstName { get; set; }
        public KeyValuePair<string, string> LastName { get; set; }
        public KeyValuePair<string, string> PhoneNumber { get; set; }
        public KeyValuePair<string, string> Email { get; set; }
        public KeyValuePair<string, string> AboutMyself { get; set; }
        public KeyValuePair<string, string> Website { get; set; }
        public KeyValuePair<string, string> BIO { get; set; }
        public KeyValuePair<string, string> Gender { get; set; }
        public KeyValuePair<string, string> Politics { get; set; }
        public KeyValuePair<string, string> Religion { get; set; }
        public KeyValuePair<string, string> Skype { get; set; }
        public KeyValuePair<string, string> UserName { get; set; }
        public KeyValuePair<string, string> TrustAccount { get; set; }
        public KeyValuePair<Address, string> Location { get; set; }
        public KeyValuePair<Job, string> Job { get; set; }
        public KeyValuePair<HighSchool, string> HighSchool { get; set; }
        public KeyValuePair<School, string> School { get; set; }

        /// <summary>
        /// Returns the most frequent non-null string with its state. An empty or all-null list
        /// returns the default pair.
        /// </summary>
        public KeyValuePair<string, string> GetPopularString(List<string> strList)
        {
            var res = new KeyValuePair<string, string>();
            if (strList.All(x => x == null))
                return res;
            // Nulls form their own group and count toward the state. For [a, null, a] the groups
            // are a (2) and null (1), so the state is notAll and the key is a.
            var sortedList = strList.GroupBy(x => x).OrderByDescending(x => x.Count()).ToList();
            var groupByCount = sortedList.Count();

            // For [x, x] the result is all, for [x, y] it is nowhere, and for [x, x, y] it is
            // notAll.
            var state = groupByCount == 1 ? "all" : (groupByCount == strList.Count()) ? "nowhere" : "notAll";
            // Groups come in first-appearance order and the sort is stable, so on a tie the
            // earlier value wins: [b, a] returns b. A null group is skipped even when it is
            // largest, so [null, null, c] returns c with notAll.
            res = new KeyValuePair<string, string>(sortedList.First(x => x.Key != null).Key, state);

            return res;
        }

        /// <summary>
        /// Returns the first job of the largest CompanyName group. An empty list yields a null key
        /// with nowhere, since zero groups equals zero items.
        /// </summary>
        public KeyValuePair<Job, string> GetPopularJob(List<Job> jobList)
        {
            // Unlike GetPopularString, a group of jobs with a null CompanyName can be chosen here.
            var sortedList = jobList.GroupBy(x => x.CompanyName).OrderByDescending(x => x.Count()).ToList();
            var firstJob = sortedList.Select(x => x.First()).FirstOrDefault();
            var groupByCount = sortedList.Count();

            var state = groupByCount == 1 ? "all" : (groupByCount == jobList.Count()) ? "nowhere" : "notAll";

            return new KeyValuePair<Job, string>(firstJob, state);
        }

        /// <summary>
        /// Follows the GetPopularJob pattern, keyed on school Name. An empty list gives a null key
        /// and nowhere.
        /// </summary>
        public KeyValuePair<School, string> GetPopularSchool(List<School> schoolList)
        {
            var sortedList = schoolList.GroupBy(x => x.Name).OrderByDescending(x => x.Count()).ToList();
            var groupByCount = sortedList.Count();

            var state = groupByCount == 1 ? "all" : (groupByCount == schoolList.Count()) ? "nowhere" : "notAll";

            return new KeyValuePair<School, string>(sortedList.Select(x => x.First()).FirstOrDefault(), state);
        }

        /// <summary>
        /// Same pattern, keyed on high school Name.
        /// </summary>
        public KeyValuePair<HighSchool, string> GetPopularHighSchool(List<HighSchool> highSchoolList)
        {
            var sortedList = highSchoolList.GroupBy(x => x.Name).OrderByDescending(x => x.Count()).ToList();
            var groupByCount = sortedList.Count();

            var state = groupByCount == 1 ? "all" : (groupByCount == highSchoolList.Count()) ? "nowhere" : "notAll";

            return new KeyValuePair<HighSchool, string>(sortedList.Select(x => x.First()).FirstOrDefault(), state);
        }

        public KeyValuePair<Address, string> GetPopularLocation(List<Address> locationList)
        {
            // Addresses in the same City count as matching even if other fields differ. The first
            // address seen in the winning city is returned.
            var sortedList = locationList.GroupBy(x => x.City).OrderByDescending(x => x.Count()).ToList();
            var groupByCount = sortedList.Count();

            var state = groupByCount == 1 ? "all" : (groupByCount == locationList.Count()) ? "nowhere" : "notAll";

            return new KeyValuePair<Address, string>(sortedList.Select(x => x.First()).FirstOrDefault(), state);
        }

        /// <summary>
        /// Builds a new AggregatedPage from the given pages and leaves this instance unchanged.
        /// </summary>
        public AggregatedPage GetPopular(List<GeneralPage> generalPages)
        {
            AggregatedPage page = new AggregatedPage();
            List<string> firstName = new List<string>();
            List<string> lastName = new List<string>();
            List<string> phoneNumber = new List<string>();
            List<string> email = new List<string>();
            List<string> aboutMyself = new List<string>();
            List<string> website = new List<string>();
            List<string> bio = new List<string>();
            List<string> gender = new List<string>();
            List<string> politics = new List<string>();
            List<string> religion = new List<string>();
            List<string> skype = new List<string>();
            List<string> userName = new List<string>();
            List<Job> jobList = new List<Job>();
            List<School> schoolList = new List<School>();
            List<HighSchool> highSchoolList = new List<HighSchool>();
            List<Address> locationList = new List<Address>();

            // Scalar fields add one entry per page, null included. List fields add every item, so
            // one page with three jobs weighs three times.
            foreach (GeneralPage generalPage in generalPages)
            {
                // Simple data
                firstName.Add(generalPage.FirstName);
                lastName.Add(generalPage.LastName);
                phoneNumber.Add(generalPage.PhoneNumber);
                email.Add(generalPage.Email);

                // Compicated data
                aboutMyself.Add(generalPage.Profile.AboutMyself);
                website.Add(generalPage.Profile.Website);
                bio.Add(generalPage.Profile.BIO);
                gender.Add(generalPage.Profile.Gender);
                politics.Add(generalPage.Profile.Politics);
                religion.Add(generalPage.Profile.Religion);
                skype.Add(generalPage.Profile.Skype);
                userName.Add(generalPage.Profile.Username);
                // List of objects
                if (generalPage.Profile.Job != null)
                    foreach (Job job in generalPage.Profile.Job)
                    {
                        jobList.Add(job);
                    }
                if (generalPage.Profile.School != null)
                    foreach (School school in generalPage.Profile.School)
                    {
                        schoolList.Add(school);
                    }
                if (generalPage.Profile.HighSchool != null)
                    foreach (HighSchool highSchool in generalPage.Profile.HighSchool)
                    {
                        highSchoolList.Add(highSchool);
                    }
                if (generalPage.Profile.Address != null)
                    foreach (Address address in generalPage.Profile.Address)
                    {
                        locationList.Add(address);
                    }
            }
            // States are measured against the entries collected, not the page count. With three
            // pages and matching jobs on only two of them, the job state is still all.
            page.FirstName = GetPopularString(firstName);
            page.LastName = GetPopularString(lastName);
            page.PhoneNumber = GetPopularString(phoneNumber);
            page.Email = GetPopularString(email);
            page.AboutMyself = GetPopularString(aboutMyself);
            page.Website = GetPopularString(website);
            page.BIO = GetPopularString(bio);
            page.Gender = GetPopularString(gender);
            page.Politics = GetPopularString(politics);
            page.Religion = GetPopularString(religion);
            page.Skype = GetPopularString(skype);
            page.UserName = GetPopularString(userName);
            page.Job = GetPopularJob(jobList);
            page.School = GetPopularSchool(schoolList);
            page.HighSchool = GetPopularHighSchool(highSchoolList);
            page.Location = GetPopularLocation(locationList);
            return page;
        }
    }
}
