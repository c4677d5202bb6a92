/*
 * Flattens the feature tree into one StepInformation per step occurrence. GetStepInformation
 * gathers the features of each root and all its nested folders. GetStepData then walks backgrounds
 * and scenarios, and expands scenario outlines once per example row by replacing the placeholders
 * in the step text with that row's values. Tags build up from feature to scenario to example.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LivingDoc.Dtos;
using LivingDoc.Dtos.Extensions;

namespace LivingDoc.CLI.Services
{
    public class StepInformationCollector : IStepInformationCollector
    {
        public List<StepInformation> GetStepInformation(List<FeaturesNode> featureNodes)
        {
            var featuresData = new List<FeatureDataNode>();
            foreach (var featureNode in featureNodes)
            {
                featuresData.AddRange(GetFeatures(featureNode));
            }

            return GetStepData(featuresData);
        }

        private List<FeatureDataNode> GetFeatures(FeaturesNode featureNode)
        {
            // Union keeps one copy of features that compare equal across both lists, and keeps the
            // first order.
            var features = new List<FeatureDataNode>(featureNode.Features);
            var featuresFromFolders = GetFeaturesFromFolders(featureNode.Folders); 
            return features.Union(featuresFromFolders).ToList();
        }

        private List<FeatureDataNode> GetFeaturesFromFolders(List<FeatureFolderNode> folders)
        {
            var features = new List<FeatureDataNode>();
            // Depth-first: a folder's own features come before those of its subfolders, and an
            // empty folder list ends the recursion.
            foreach (var folder in folders)
            {
                features.AddRange(folder.Features);
                features.AddRange(GetFeaturesFromFolders(folder.Folders));
            }

            return features;
        }

        private List<StepInformation> GetStepData(List<FeatureDataNode> features)
        {
            var stepDataList = new List<StepInformation>();
            foreach (var featureDataNode in features)
            {
                // Background steps carry no scenario title and only the feature tags; a feature
                // without a background has none.
                foreach (var step in featureDataNode.BackGround?.Steps ?? new List<StepData>())
                {
                    var stepData = CreateStepInformation(featureDataNode.Title, null, step.StepKeyword, step.Text, featureDataNode.Tags);
                    stepDataList.Add(stepData);
                }

                foreach (var scenarioDefinitionData in featureDataNode.ScenarioDefinitions)
                {
                    if (scenarioDefinitionData.Examples != null)
                    {
                        foreach (var exampleData in scenarioDefinitionData.Examples) 
                        {
                            var templateTableCells = exampleData.Table.Header;
                            foreach (var tableRow in exampleData.Table.TableRows)
                            {
                                var paramSubst = new Dictionary<string,string>();
                                // Cells are paired by position, so a row shorter than the header
                                // throws from ElementAt, and a repeated header name throws from
                                // Dictionary.Add.
                                for (int i = 0; i < templateTableCells.Cells.Count(); i++)
                                {
                                    paramSubst.Add(templateTableCells.Cells.ElementAt(i), tableRow.Cells.ElementAt(i));
                                }
                                
                                // Outline steps get the feature, scenario and example tags, in
                                // that order.
                                var stepDataListForExample = CreateStepInformationForExamples(
                                    scenarioDefinitionData.Steps, 
                                    paramSubst,
                                    featureDataNode.Title, 
                                    scenarioDefinitionData.Title, 
                                    featureDataNode.Tags.Concat(scenarioDefinitionData.Tags).Concat(exampleData.Tags));
                                stepDataList.AddRange(stepDataListForExample);
                            }
                        }
                    }
                    else
                    {
                        // Without examples, each step yields one entry tagged with the feature and
                        // scenario tags only.
                        foreach (var step in scenarioDefinitionData.Steps)
                        {
                            var stepData = CreateStepInformation(
                                featureDataNode.Title, scenarioDefinitionData.Title, step.StepKeyword, step.Text, 
                                featureDataNode.Tags.Concat(scenarioDefinitionData.Tags));
                            stepDataList.Add(stepData);
                        }
                    }
                }
            }

            return stepDataList;
        }

        /// <summary>
        /// Applies one row's substitutions to each step of the outline and keeps the keyword and
        /// titles.
        /// </summary>
        private IEnumerable<StepInformation> CreateStepInformationForExamples(List<StepData> stepData, Dictionary<string, string> paramSubst, string featureTitle, string scenarioTitle,
            IEnumerable<string> tags)
        {
            var result = new List<StepInformation>();
            foreach (var step in stepData)
            {
                var replacedText = GetReplacedText(step.Text, paramSubst);
                var stepInformation = CreateStepInformation(featureTitle, scenarioTitle, step.StepKeyword, replacedText, tags);
                result.Add(stepInformation);
            }
            
            return result;
        }

        /// <summary>
        /// Null or empty text is returned unchanged; each header name is replaced in its
        /// "&lt;name&gt;" form, and placeholders without a matching header stay as written.
        /// </summary>
        private string GetReplacedText(string text, Dictionary<string, string> paramSubst)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            foreach (var param in paramSubst)
            {
                text = text.Replace($"<{param.Key}>", $"{param.Value}");
            }

            return text;
        }

        /// <summary>
        /// Each tag goes through RemoveLeadingAt, and ToList evaluates the lazy Concat sequences
        /// the callers pass into a new list.
        /// </summary>
        private StepInformation CreateStepInformation(string featureTitle, string scenarioTitle, string stepKeyword, string stepText, IEnumerable<string> tags)
        {
            return new StepInformation
            {
                StepKeyword = stepKeyword,
                FeatureTitle = featureTitle,
                ScenarioTitle = scenarioTitle,
                StepText = stepText,
                Tags = tags.Select(t => t.RemoveLeadingAt()).ToList()
            };
        }
    }
}
