Feature: Checkout

@express
Scenario: Express checkout
    Given an empty basket
    And a customer
    When I add 2 apples
    Then the customer pays for 2 apples
