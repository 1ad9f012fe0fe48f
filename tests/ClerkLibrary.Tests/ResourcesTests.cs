/*
 * Checks that the uk-UA satellite resources are complete: each neutral key must exist there with
 * the same numbered placeholders. It also checks that an exception built while Resources.Culture
 * is uk-UA carries the Ukrainian text.
 */
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using ClerkLibrary.MaintainRecordManagement.Excepions;
using ClerkLibrary.Properties;
using Xunit;

namespace ClerkLibrary.Tests
{
    [CollectionDefinition("Culture", DisableParallelization = true)]
    public class CultureCollection { }

    /// <summary>Resources.Culture is static, so this runs apart from the other tests.</summary>
    [Collection("Culture")]
    public class ResourcesTests
    {
        private static string Placeholders(string text)
        {
            // Compares only the set of indices, so "{1} of {0}, {1}" gives "0,1", whatever the
            // order or repeats.
            return string.Join(",", Regex.Matches(text, @"\{(\d+)\}").Cast<Match>()
                .Select(m => int.Parse(m.Groups[1].Value)).Distinct().OrderBy(i => i));
        }

        [Fact]
        public void UkrainianSatelliteHasEveryKeyWithTheSamePlaceholdersAndAnswersForItsCulture()
        {
            var uk = new CultureInfo("uk-UA");
            var neutral = Resources.ResourceManager.GetResourceSet(CultureInfo.InvariantCulture, true, true);
            // With tryParents false, keys found only in the neutral fallback return null and count
            // as missing.
            var ukrainian = Resources.ResourceManager.GetResourceSet(uk, true, false);
            Assert.NotNull(ukrainian);
            foreach (DictionaryEntry entry in neutral)
            {
                var key = (string)entry.Key;
                var text = ukrainian.GetString(key);
                Assert.True(text != null, key + " is missing in uk-UA");
                // The key prefix makes a failing comparison name the resource.
                Assert.Equal(key + ": " + Placeholders((string)entry.Value), key + ": " + Placeholders(text));
            }

            try
            {
                Resources.Culture = uk;
                // The exception reads its text from the resources when it is created.
                var message = new NoConnectedDevicesException("x").Message;
                Assert.EndsWith(ukrainian.GetString("NoAudioRecordingDevicesFoundMsg"), message);
                // Proves that the EndsWith check above could not pass on untranslated neutral
                // text.
                Assert.NotEqual(neutral.GetString("NoAudioRecordingDevicesFoundMsg"), ukrainian.GetString("NoAudioRecordingDevicesFoundMsg"));
            }
            finally
            {
                Resources.Culture = null;
            }
        }
    }
}
