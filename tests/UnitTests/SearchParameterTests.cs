/*
 * Tests for SearchParameter: its ToString text, a round trip through EncodeToString and
 * DecodeFromString, and that DecodeFromString rejects text it did not produce. Each test builds
 * its own parameter, so the tests share no state.
 */
using System.Collections.Generic;
using NortaFen.SearchEngine.Search;
using Xunit;

namespace UnitTests
{
    public class SearchParameterTests
    {
        [Fact]
        public void ToStringGivesTheQueryAndEveryExtendedQuery()
        {
            SearchParameter parameter = new SearchParameter { QueryString = "上海" };
            parameter.ExQueryStrings.Add("北京");
            // The query is added again as an extended query, and the expected text keeps both
            // entries in insertion order, so duplicates are not dropped.
            parameter.ExQueryStrings.Add("上海");

            Assert.Equal("QueryString=上海; ExQueryStrings=北京, 上海", parameter.ToString());
        }

        [Fact]
        public void DecodeGivesBackTheEncodedParameter()
        {
            // The values include &, =, commas, colons, spaces and non-ASCII text, so the round
            // trip also checks characters that a key=value text could read as separators.
            SearchParameter parameter = new SearchParameter
            {
                QueryString = "a&b=c 北京",
                PageIndex = 3,
                PageSize = 7,
                Sort = new SearchParameter.ResultSort("PubDate", true),
                Filter = new SearchParameter.ResultFilter("Hits", 10, "20"),
                FieldFilter = new Dictionary<string, string> { { "Category", "tech,life" }, { "ff:x", "=" } },
                SearchFields = new[] { "Title", "Content" },
                QuerySlop = 2,
                TitleAddBoost = 4,
                SynonymQueryString = "京城",
                DefaultOperatorAnd = true,
                IgnoreSyntaxChars = true,
                IsFuzzy = true,
            };
            parameter.ExQueryStrings.Add("x");
            parameter.ExQueryStrings.Add("a&b=c 北京");

            SearchParameter decoded = SearchParameter.DecodeFromString(SearchParameter.EncodeToString(parameter));

            Assert.Equal(parameter.QueryString, decoded.QueryString);
            // Comparing arrays checks that the extended queries come back in order, including the
            // one equal to the main query.
            Assert.Equal(new[] { "x", "a&b=c 北京" }, decoded.ExQueryStrings.ToArray());
            // The filter bounds are given as 10 and "20" but both are expected back as the strings
            // "10" and "20".
            Assert.Equal(new object[] { 3, 7, "PubDate", true, "Hits", "10", "20", 2, 4, "京城", true, true, true },
                new object[] { decoded.PageIndex, decoded.PageSize, decoded.Sort.Field, decoded.Sort.Desc, decoded.Filter.Field, decoded.Filter.Lower, decoded.Filter.Upper,
                    decoded.QuerySlop, decoded.TitleAddBoost, decoded.SynonymQueryString, decoded.DefaultOperatorAnd, decoded.IgnoreSyntaxChars, decoded.IsFuzzy });
            // xUnit compares the two dictionaries by their entries.
            Assert.Equal(parameter.FieldFilter, decoded.FieldFilter);
            Assert.Equal(parameter.SearchFields, decoded.SearchFields);
        }

        [Fact]
        public void DecodeOfOtherTextThrows()
        {
            // Each input must throw SearchParameterException rather than return a partial
            // parameter.
            Assert.Throws<SearchParameterException>(() => SearchParameter.DecodeFromString("not a parameter"));
            Assert.Throws<SearchParameterException>(() => SearchParameter.DecodeFromString("page=one"));
            Assert.Throws<SearchParameterException>(() => SearchParameter.DecodeFromString("desc=true"));
        }
    }
}
