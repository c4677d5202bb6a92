/*
 * Turns the embedded feature files of a test assembly into a FeaturesNode tree. Parse asks the
 * resource provider for the files, derives folder segments and a file name from each resource
 * path, places the feature under nested folder nodes, parses its Gherkin text and copies
 * background, scenarios, outlines, steps and tables into DTOs. Scenarios inside Rule blocks are
 * flattened into the feature. Each node gets a title hash chained from its parent's hash, so equal
 * titles under different parents hash differently.
 */
using System;
using LivingDoc.Dtos;
using Gherkin;
using Gherkin.Ast;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using TechTalk.SpecFlow.Parser;
using Background = Gherkin.Ast.Background;
using Feature = Gherkin.Ast.Feature;
using Step = Gherkin.Ast.Step;
using Tag = Gherkin.Ast.Tag;

namespace LivingDoc.SpecFlowPlugin
{
    public class Parser
    {
        /// <summary>
        /// Written into the Versions block of every result as the JSON schema version.
        /// </summary>
        public const string JSONSchemaVersion = "V3";
        /// <summary>
        /// One parser instance serves every feature file; only the token matcher is built per
        /// parse.
        /// </summary>
        private readonly Gherkin.Parser<GherkinDocument> _gherkinParser;
        private readonly IHashUtil _hashUtil;
        private readonly IFeatureFileResourceProvider _featureFileResourceProvider;

        /// <summary>
        /// Only the resource source is supplied from outside; hashing is always done by HashUtil.
        /// </summary>
        public Parser(IFeatureFileResourceProvider featureFileResourceProvider)
        {
            _gherkinParser = new Gherkin.Parser<GherkinDocument>();
            _hashUtil = new HashUtil();
            _featureFileResourceProvider = featureFileResourceProvider;
        }

        /// <summary>
        /// Splits the dotted path on every dot: the last two parts form the file name and any parts
        /// before them become folders. Example: Features.Login.feature gives folders [Features] and
        /// Login.feature, while Login.feature gives no folders. With fewer than two parts neither
        /// property is set.
        /// </summary>
        private void PrepareFileNameAndFolders(FeatureFileResource featureFileResource)
        {
            string[] filePathParts = featureFileResource.FileNameWithFolders.Split(new []{'.'}, StringSplitOptions.RemoveEmptyEntries);
            if (filePathParts.Length >= 2)
            {
                featureFileResource.Folders = filePathParts.Take(filePathParts.Length - 2).ToArray();
                featureFileResource.FileName = string.Join(".", filePathParts[filePathParts.Length - 2], filePathParts[filePathParts.Length - 1]);
            }
        }

        /// <summary>
        /// Builds a new tree on each call; projectLanguage becomes en-US when null, and the other
        /// two arguments are stored unchanged in the version block and Prefix.
        /// </summary>
        public FeaturesNode Parse(Assembly assembly, string projectLanguage = null, string buildToolVersion="V1", string workItemPrefix="")
        {
            IEnumerable<FeatureFileResource> featureFileResources = _featureFileResourceProvider.GetFeatureFileResources(assembly);
            var featuresNode = new FeaturesNode
            {
                Title = assembly.GetName().Name,
                Versions = new Versions
                {
                    JSONSchemaVersion = JSONSchemaVersion,
                    BuildToolVersion = buildToolVersion
                },
                Prefix = workItemPrefix
            };

            foreach (FeatureFileResource resource in featureFileResources)
            {
                // Features with no folder segments sit directly on the root node.
                IFolderNode folder = featuresNode;
                PrepareFileNameAndFolders(resource);

                if (resource.Folders.Length > 0)
                {
                    folder = InsertAndGetFolder(featuresNode, resource.Folders);
                }

                string featureFileContent = resource.Content;
                string language = projectLanguage ?? "en-US";
                // A missing Feature, from an empty file or one with no Feature section, is
                // replaced by an empty one so the mapping below needs no null checks; its null
                // name makes the title fall back to the file name without extension.
                var currentFeature = ParseFeatureFileContent(featureFileContent, language).Feature ??
                                     new Feature(new Tag[0], null, null, null, null, null, new StepsContainer[0]);
                var featureData = new FeatureDataNode
                {
                    FilePath = null,
                    FileName = resource.FileName,
                    RepositoryPath = null,
                    Keyword = currentFeature.Keyword,
                    Description = currentFeature.Description,
                    Tags = currentFeature.Tags.Select(t => t.Name).ToList(),
                    Title = currentFeature.Name ?? Path.GetFileNameWithoutExtension(resource.FileName),
                };
                // RepositoryPath is null here, and concatenating null with a string yields the
                // string, so the feature hash is MD5 of its title alone; this hash seeds every
                // scenario hash beneath it.
                featureData.TitleHash =  RecalculateTitleHash(featureData.Title, featureData.RepositoryPath);

                // The background is mapped here because AddScenarios skips every child that is not
                // a Scenario or Rule.
                var background = currentFeature.Children.SingleOrDefault(c => c is Background) as Background;

                if (background != null)
                {
                    featureData.BackGround.Keyword = background.Keyword;
                    featureData.BackGround.Description = background.Description;
                    // Uses the language read from the feature file, not the projectLanguage
                    // argument.
                    featureData.BackGround.Steps = GetStepData(background.Steps, currentFeature.Language);
                }

                AddScenarios(featureData, currentFeature, currentFeature.Language);
                folder.Features.Add(featureData);
            }
            return featuresNode;
        }

        /// <summary>
        /// Walks children in order, recursing into Rule blocks so their scenarios join the
        /// feature's flat list with the feature hash as parent. A scenario with any Examples block
        /// is mapped as an outline, otherwise as a plain scenario.
        /// </summary>
        private void AddScenarios(FeatureDataNode featureData, IHasChildren gherkinNodeWithChildren, string language)
        {
            foreach (IHasLocation hasLocation in gherkinNodeWithChildren.Children)
            {
                var scenario = hasLocation as Scenario;
                if (scenario is null)
                {
                    if (hasLocation is Rule rule)
                    {
                        AddScenarios(featureData, rule, language);
                    }

                    continue;
                }

                if (scenario.Examples.Any())
                {
                    featureData.ScenarioDefinitions.Add(SetScenarioOutlineData(scenario, language, featureData.TitleHash));
                }
                else
                {
                    featureData.ScenarioDefinitions.Add(SetScenarioData(scenario, language, featureData.TitleHash));
                }
            }
        }

        /// <summary>
        /// Chains hashes by prefixing the parent hash: a scenario titled Login under feature hash f
        /// gets MD5 of f followed by Login.
        /// </summary>
        private string RecalculateTitleHash(string title, string parentHash = "")
        {
            return _hashUtil.MD5Hash(parentHash + title);
        }

        /// <summary>
        /// Descends one title at a time, reusing the child folder with a matching title or creating
        /// and appending it, and returns the deepest node. Example: for [A, B] where A exists but B
        /// does not, it descends into A, adds B and returns B. An empty list returns the node
        /// itself.
        /// </summary>
        private IFolderNode InsertAndGetFolder(IFolderNode node, IEnumerable<string> titles)
        {
            List<string> titlesList = titles.ToList();
            if (titlesList.Any())
            {
                string folderTitle = titlesList.First();
                FeatureFolderNode folder = node.Folders.FirstOrDefault(f => f.Title == folderTitle);
                if (folder != null)
                {
                    return InsertAndGetFolder(folder, titlesList.Skip(1));
                }
                var newFolder = new FeatureFolderNode {Title = folderTitle};
                node.Folders.Add(newFolder);
                return InsertAndGetFolder(newFolder, titlesList.Skip(1));
            }
            return node;
        }

        private ScenarioData SetScenarioData(Scenario scenario, string language, string parentTitleHash)
        {
            var scenarioData = new ScenarioData
            {
                Keyword = scenario.Keyword,
                Description = scenario.Description,
                Title =  scenario.Name,
                Tags = scenario.Tags.Select(t => t.Name).ToList(),
                Steps = GetStepData(scenario.Steps, language)
            };
            scenarioData.TitleHash =  RecalculateTitleHash(scenarioData.Title, parentTitleHash);
            return scenarioData;
        }

        /// <summary>
        /// Maps each step to a StepData in order; an empty sequence yields an empty list. A step
        /// argument is either a doc string or a data table, never both.
        /// </summary>
        private List<StepData> GetStepData(IEnumerable<Step> steps, string language)
        {
            var stepDatas = new List<StepData>();
            var dialectProvider = new SpecFlowGherkinDialectProvider(language);
            if (steps.Any())
            {
                foreach (var step in steps)
                {
                    // Keyword and text are trimmed for display, but the raw keyword with its
                    // spacing is what is matched against the dialect lists.
                    var stepData = new StepData
                    {
                        Keyword = step.Keyword.Trim(),
                        Text = step.Text.Trim(),
                        StepKeyword = GetStepKeyword(dialectProvider.GetDialect(language, step.Location), step.Keyword)
                    };
                    var docString = step.Argument as  DocString;
                    var dataTable = step.Argument as DataTable;
                    if (docString != null)
                    {
                        stepData.MultiLineString = docString.Content;
                    }
                    else if(dataTable != null)
                    {
                        // The header is left null, so every row of the step table, including the
                        // first, goes into TableRows.
                        stepData.DataTable = new TableData {Header = null};
                        stepData.DataTable.TableRows.AddRange(GetTableRowData(dataTable.Rows));
                    }
                    stepDatas.Add(stepData);
                }
            }
            return stepDatas;
        }

        /// <summary>
        /// Maps a localised keyword to its English step type. And is tested first, so a keyword
        /// listed under several types resolves to And, and an unrecognised keyword also falls back
        /// to And.
        /// </summary>
        private string GetStepKeyword(GherkinDialect dialect, string stepKeyword)
        {
            if (dialect.AndStepKeywords.Contains(stepKeyword))
            {
                return "And";
            }

            if (dialect.GivenStepKeywords.Contains(stepKeyword))
            {
                return "Given";
            }

            if (dialect.WhenStepKeywords.Contains(stepKeyword))
            {
                return "When";
            }

            if (dialect.ThenStepKeywords.Contains(stepKeyword))
            {
                return "Then";
            }

            if (dialect.ButStepKeywords.Contains(stepKeyword))
            {
                return "But";
            }
            return "And";
        }

        /// <summary>
        /// A null row sequence yields an empty list, which lets example blocks without a body map
        /// without error.
        /// </summary>
        private List<TableRowData> GetTableRowData(IEnumerable<TableRow> tableRows)
        {
            var list = new List<TableRowData>();
            if (tableRows != null)
            {
                list.AddRange(tableRows.Select(tableRow => new TableRowData
                {
                    Cells = tableRow.Cells.Select(c => c.Value).ToList(),
                }));
            }
            return list;
        }

        /// <summary>
        /// Each example block gets a hash chained from the outline's hash, giving the chain
        /// feature, scenario, example.
        /// </summary>
        private ScenarioData SetScenarioOutlineData(Scenario scenarioOutline, string language, string parentTitleHash)
        {
            var scenarioData = new ScenarioData
            {
                Keyword = scenarioOutline.Keyword,
                Description = scenarioOutline.Description,
                Tags = scenarioOutline.Tags.Select(t => t.Name).ToList(),
                Title =  scenarioOutline.Name,
                Steps = GetStepData(scenarioOutline.Steps, language),
                Examples = new List<ExampleData>()
            };
            scenarioData.TitleHash = RecalculateTitleHash(scenarioData.Title, parentTitleHash);
            if (scenarioOutline.Examples.Any())
            {
                foreach (var example in scenarioOutline.Examples)
                {
                    var exampleData = new ExampleData
                    {
                        Keyword = example.Keyword,
                        Description = example.Description,
                        Tags = example.Tags.Select(t => t.Name).ToList(),
                        Title = example.Name,
                    };
                    exampleData.TitleHash =  RecalculateTitleHash(exampleData.Title, scenarioData.TitleHash);
                    // The header row is copied only when the block has one; body rows go to
                    // TableRows separately below.
                    if (example.TableHeader?.Cells != null)
                    {
                        exampleData.Table.Header.Cells.AddRange(
                            example.TableHeader.Cells.Select(c => c.Value).ToList());
                    }

                    exampleData.Table.TableRows.AddRange(GetTableRowData(example.TableBody));
                    scenarioData.Examples.Add(exampleData);
                }
            }
            return scenarioData;
        }

        /// <summary>
        /// Blank or whitespace content skips the Gherkin parser and returns a document without a
        /// feature, which Parse replaces. Otherwise a new token matcher built from the given
        /// language supplies the keyword dialect.
        /// </summary>
        private GherkinDocument ParseFeatureFileContent(string featureFileContent, string defaultLanguage)
        {
            if (string.IsNullOrWhiteSpace(featureFileContent))
            {
                return new GherkinDocument(null, new Comment[0]);
            }

            var tokenMatcher = new TokenMatcher(new SpecFlowGherkinDialectProvider(defaultLanguage));

            return _gherkinParser.Parse(new TokenScanner(new StringReader(featureFileContent)), tokenMatcher);
        }
    }
}
