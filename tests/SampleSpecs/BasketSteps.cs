/*
 * Step bindings that track an apple count in the scenario context under the apples key. The
 * empty-basket step sets it to zero, the add step increases it and the holds step asserts it. The
 * add and holds steps therefore need the empty-basket step earlier in the same scenario.
 */
using TechTalk.SpecFlow;
using Xunit;

namespace SampleSpecs
{
    [Binding]
    public class BasketSteps
    {
        private readonly ScenarioContext _scenarioContext;

        public BasketSteps(ScenarioContext scenarioContext)
        {
            _scenarioContext = scenarioContext;
        }

        [Given("an empty basket")]
        public void GivenAnEmptyBasket()
        {
            _scenarioContext["apples"] = 0;
        }

        /// <summary>
        /// The optional s lets both apple and apples match; the digits are converted to the int
        /// parameter.
        /// </summary>
        [When(@"I add (\d+) apples?")]
        public void WhenIAddApples(int count)
        {
            _scenarioContext["apples"] = (int)_scenarioContext["apples"] + count;
        }

        [Then(@"the basket holds (\d+) apples?")]
        public void ThenTheBasketHolds(int count)
        {
            Assert.Equal(count, (int)_scenarioContext["apples"]);
        }

        /// <summary>
        /// Less specific than the Checkout feature's own binding, which is the one used there.
        /// </summary>
        [Given("a customer")]
        public void GivenACustomer()
        {
        }

        /// <summary>
        /// No step uses it.
        /// </summary>
        [When("I empty the basket")]
        public void WhenIEmptyTheBasket()
        {
            _scenarioContext["apples"] = 0;
        }
    }
}
