/*
 * Bindings that apply only in the Checkout feature: the customer step sets a flag that the pays
 * step asserts together with the apple count kept by the basket steps.
 */
using TechTalk.SpecFlow;
using Xunit;

namespace SampleSpecs
{
    [Binding]
    [Scope(Feature = "Checkout")]
    public class CheckoutSteps
    {
        private readonly ScenarioContext _scenarioContext;

        public CheckoutSteps(ScenarioContext scenarioContext)
        {
            _scenarioContext = scenarioContext;
        }

        [Given("a customer")]
        public void GivenACheckoutCustomer()
        {
            _scenarioContext["customer"] = true;
        }

        /// <summary>
        /// Unlike the basket bindings, apples has no optional s here, so a step about 1 apple would
        /// not match.
        /// </summary>
        [Then(@"the customer pays for (\d+) apples")]
        [Scope(Tag = "express")]
        public void ThenTheCustomerPaysFor(int count)
        {
            Assert.True((bool)_scenarioContext["customer"]);
            Assert.Equal(count, (int)_scenarioContext["apples"]);
        }
    }
}
