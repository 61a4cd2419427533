/*
 * Runs WebApiManager.OrganizationConfirm as a coroutine against the test host, hosted on an empty
 * Runner component. One call uses codes that are expected to succeed, the other an unknown
 * organization code. The test waits until one callback has fired, then checks the parsed names or
 * the error code and message.
 */
using Project.Common;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class WebApiTests
    {
        class Runner : MonoBehaviour { }

        [Fact]
        public void ConfirmParsesTheAnswerAndAnUnknownCodeGivesTheErrorAnswer()
        {
            using (var game = new GameHost())
            {
                var runner = new GameObject("runner").AddComponent<Runner>();
                WebApiManager.OrganizationConfirmResponse answer = null;
                WebApiManager.Error error = null;

                runner.StartCoroutine(WebApiManager.Instance.OrganizationConfirm("ORG001", "AFF02", "student01", (r, c) => answer = r, e => error = e));
                Assert.True(game.Until(() => answer != null || error != null));
                Assert.Null(error);
                Assert.Equal("さくら英語スクール", answer.organizationName);
                Assert.Equal("1年B組", answer.affiliationName);

                // The answer is reset so the next wait doesn't succeed on the first call's result;
                // error is already null from the first call.
                answer = null;
                runner.StartCoroutine(WebApiManager.Instance.OrganizationConfirm("NOPE", "AFF01", "student01", (r, c) => answer = r, e => error = e));
                Assert.True(game.Until(() => answer != null || error != null));
                Assert.Null(answer);
                Assert.Equal("201", error.errorCode);
                Assert.False(string.IsNullOrEmpty(error.errorMessage));
            }
        }
    }
}
