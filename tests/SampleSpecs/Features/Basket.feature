@basket
Feature: Basket
    Apples go into a basket.

Background:
    Given an empty basket

Scenario: Add one apple
    When I add 1 apple
    Then the basket holds 1 apple

Scenario Outline: Add several apples
    When I add <count> apples
    * I add 1 apple
    Then the basket holds <total> apples

    Examples:
        | count | total |
        | 2     | 3     |
        | 5     | 6     |
