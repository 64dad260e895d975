/*
 * Exercises the program-wide application control manager held by CProgramm: loading, starting,
 * exporting and converting projects, moving through the directory history, resetting defaults,
 * running a menu entry and taking over the program language. The helper newProject answers the
 * manager's new-file callback. For the test module, it also writes a module file that exists only
 * while newFile runs. The helper tempFile writes scratch project files, and the helper value reads
 * a parameter of whatever database the manager currently holds. Because that state is global, each
 * test opens its own project through loadFile or newProject before asserting. doubleValue is the
 * module function that the test module's menu entry names by type and assembly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using IXRIRIO.CoreObjects;
using IXRIRIO.TrovisView4Logic;
using IXRIRIO.View4;
using IXRIRIO.View4.Commands;
using Xunit;

namespace IXRIRIO.Tests
{
    /// <summary>
    /// Part 005: the program's application control manager, through the commands where they run
    /// here and through the manager calls the other commands make. All tests share the one manager
    /// of CProgramm, so they stay in this class and run one after the other.
    /// </summary>
    public class Part005Tests
    {
        /// <summary>
        /// Reads the manager through CProgramm on every access, so tests always see the instance
        /// CProgramm currently holds.
        /// </summary>
        private static CApplicationControlManager manager
        {
            get { return CProgramm.applicationControlManager; }
        }

        /// <summary>
        /// Example project in the test output folder. The load test expects it to hold module
        /// Trovis6495 version 110, customer "Example customer", Address 3 and X1 3.5.
        /// </summary>
        private static readonly string EXAMPLE = Path.Combine(AppContext.BaseDirectory, "Examples", "Trovis6495_Example.tro");

        /// <summary>
        /// A new project of a module; the test module Part005Test is written into the program's
        /// Modules folder for it and removed again.
        /// </summary>
        private static void newProject(string a_strModuleKey, int a_nVersionNr)
        {
            // The path is computed for every module so that the finally block can delete it
            // unconditionally. File.Delete does not throw when the file does not exist.
            string l_strTestModule = CTV4BaseDatabase.getModuleFileName("Part005Test");
            if (a_strModuleKey == "Part005Test")
            {
                // The module has one directory D with int parameter P defaulting to 4 and a single
                // Version 1. Its menu entry names doubleValue by type and assembly and applies it
                // to item P.
                File.WriteAllText(l_strTestModule, "<Module key='Part005Test' title='Test'><Version nr='1'/>"
                    + "<Directory name='D'><Parameter id='P' name='P' type='int' default='4'/></Directory>"
                    + "<MenuEntry name='strDouble' function='IXRIRIO.Tests.Part005Tests.doubleValue, IXRIRIO.Tests' items='P'/></Module>");
            }
            // The lambda captures the requested key and version. It stays assigned on the shared
            // manager after this method returns.
            manager.newFileAskUserCallback = (out string a_strKey, out int a_nVersion) => { a_strKey = a_strModuleKey; a_nVersion = a_nVersionNr; return true; };
            try
            {
                // The module file is deleted as soon as newFile returns, so later steps can only
                // use what newFile already read from it.
                Assert.True(manager.newFile());
            }
            finally
            {
                File.Delete(l_strTestModule);
            }
        }

        /// <summary>
        /// Path.GetTempFileName creates the file; each caller deletes it after use.
        /// </summary>
        private static string tempFile(string a_strContent)
        {
            string l_strFile = Path.GetTempFileName();
            File.WriteAllText(l_strFile, a_strContent);
            return l_strFile;
        }

        /// <summary>
        /// Looks the parameter up in CProgramm.database at call time, so after newFile or loadFile
        /// replaces the database it reads the new one.
        /// </summary>
        private static string value(string a_strId)
        {
            return CProgramm.database.getParameter(a_strId).Value;
        }

        /// <summary>
        /// a_data holds the items listed by the menu entry, here only P, so running the entry turns
        /// the default 4 into 8. The bool returned converts implicitly to the result type.
        /// </summary>
        public static CSimpleActionResult doubleValue(IList<ITreeItem> a_data, IApplicationInfo a_info, IList<IDelayedOperation> a_delayed)
        {
            a_data[0].intValue *= 2;
            return true;
        }

        [Fact]
        public void LoadFileAppliesTheValuesAndRunsTheChangeActions()
        {
            int l_nVersionEvents = 0;
            EventHandler l_handler = (s, e) => l_nVersionEvents++;
            manager.versionChangedEvent += l_handler;
            // The parameterless loadFile gets its work from this callback, which loads the example
            // by path and returns that load's result.
            manager.loadFileAskUserCallback = () => manager.loadFile(EXAMPLE);
            Assert.True(manager.loadFile());
            manager.versionChangedEvent -= l_handler;

            // Exactly one version-changed event is raised for the whole load, although both module
            // and version change.
            Assert.Equal(1, l_nVersionEvents);
            Assert.Equal("Trovis6495", CProgramm.database.moduleKey);
            Assert.Equal(110, CProgramm.database.versionNr);
            Assert.Equal(EXAMPLE, manager.fileName);
            Assert.Equal("Example customer", manager.projectData.customerName);
            Assert.Equal(new DateTime(2024, 5, 6, 10, 30, 0), manager.projectData.lastModifiedTime);
            Assert.Equal("3", value("Address"));
            Assert.Equal("3.5", value("X1"));
            // SO1 = 1 (three-step) frees DO5 and leaves DO9 locked (setVisibilitySODO).
            Assert.Equal(TTreeItemFlags.TI_NONE, CProgramm.database.getParameter("DO5").treeItemFlags);
            Assert.Equal(TTreeItemFlags.TI_READ_ONLY, CProgramm.database.getParameter("DO9").treeItemFlags);
            // A freshly loaded project counts as unmodified, although loading wrote values and ran
            // change actions.
            Assert.False(manager.isModified());
            // Loading resets navigation: the current directory is the root and there is no back
            // history.
            Assert.Same(CProgramm.database.currentTreeTable.rootNode, manager.currentDirectory);
            Assert.False(manager.isGoBackPossible);

            // Values are applied in file order, each running the change actions: control mode 5
            // sets two loops over the loop count read before it.
            string l_strFile = tempFile("<TroFile module='Trovis6495' version='120'><Value id='Loops'>1</Value><Value id='Ctl'>5</Value></TroFile>");
            Assert.True(manager.loadFile(l_strFile));
            Assert.Equal("2", value("Loops"));
            File.Delete(l_strFile);
        }

        [Fact]
        public void AMissingOrBrokenFileThrowsAndKeepsTheProject()
        {
            newProject("Trovis6495", 120);
            CTV4BaseDatabase l_database = CProgramm.database;
            // A missing path throws FileNotFoundException instead of returning false.
            Assert.Throws<FileNotFoundException>(() => manager.loadFile(Path.Combine(AppContext.BaseDirectory, "missing.tro")));
            // Each case pairs file content with the expected exception. Unclosed XML fails in the
            // XML parser. A root other than TroFile gives InvalidDataException. An unknown module
            // key fails when its module file is not found.
            foreach (KeyValuePair<string, Type> l_case in new Dictionary<string, Type>()
            {
                { "<TroFile module='Trovis6495'", typeof(XmlException) },
                { "<Project module='Trovis6495' version='120'/>", typeof(InvalidDataException) },
                { "<TroFile module='NoSuchModule' version='1'/>", typeof(FileNotFoundException) }
            })
            {
                string l_strFile = tempFile(l_case.Key);
                Assert.Throws(l_case.Value, () => manager.loadFile(l_strFile));
                File.Delete(l_strFile);
            }
            // None of the failed loads replaced the database that newProject opened.
            Assert.Same(l_database, CProgramm.database);
        }

        [Fact]
        public void NewFileStartsTheChosenModuleWithDefaultsAndACancelKeepsTheProject()
        {
            // The example first sets non-default state (version 110, Address 3, a file name and a
            // customer), which newFile must clear.
            manager.loadFile(EXAMPLE);
            newProject("Trovis6495", 110);
            CTV4BaseDatabase l_database = CProgramm.database;
            Assert.Equal(110, l_database.versionNr);
            Assert.Equal("1", value("Address"));
            Assert.Null(manager.fileName);
            Assert.Null(manager.projectData.customerName);
            // The change actions ran once: without an output signal DO5 is locked.
            Assert.Equal(TTreeItemFlags.TI_READ_ONLY, l_database.getParameter("DO5").treeItemFlags);
            Assert.False(manager.isModified());
            Assert.Same(l_database.currentTreeTable.rootNode, manager.currentDirectory);

            // A callback returning false cancels: newFile returns false and the current database
            // stays.
            manager.newFileAskUserCallback = (out string a_strKey, out int a_nVersion) => { a_strKey = null; a_nVersion = 0; return false; };
            Assert.False(manager.newFile());
            Assert.Same(l_database, CProgramm.database);
        }

        [Fact]
        public void ExportWritesTheTreeAsXmlAndACancelWritesNothing()
        {
            manager.loadFile(EXAMPLE);
            // A fresh GUID name keeps the later File.Exists check from seeing an unrelated file.
            string l_strFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            // The callback supplies the target path; returning null cancels the export.
            manager.showExportCallback = () => l_strFile;
            manager.exportFileDialog(CProgramm.database.currentTreeTable.rootNode);
            // The export writes the root element with the module's display name, and nested
            // Directory and Parameter elements that carry id, name and the current value.
            XElement l_root = XDocument.Load(l_strFile).Root;
            File.Delete(l_strFile);
            Assert.Equal("Trovis 6495", (string)l_root.Attribute("name"));
            XElement l_address = l_root.Elements("Directory").Single(d => (string)d.Attribute("name") == "Configuration")
                .Elements("Parameter").Single(p => (string)p.Attribute("id") == "Address");
            Assert.Equal("Station address", (string)l_address.Attribute("name"));
            Assert.Equal("3", (string)l_address.Attribute("value"));

            manager.showExportCallback = () => null;
            manager.exportFileDialog(CProgramm.database.currentTreeTable.rootNode);
            // The file was deleted above, so its absence shows that the cancelled export wrote
            // nothing.
            Assert.False(File.Exists(l_strFile));
        }

        [Fact]
        public void BackForwardAndFolderUpFollowTheHistory()
        {
            newProject("Trovis6495", 120);
            // The command is built without a manager and acts on the program-wide one.
            CFolderUpCommand l_up = new CFolderUpCommand();
            CTV4Directory l_root = CProgramm.database.currentTreeTable.rootNode;
            // At the root there is no parent, so the command cannot run.
            Assert.False(l_up.CanExecute(null));
            manager.openDirectory(l_root.directories[0]);
            Assert.True(l_up.CanExecute(null));
            // Going up is recorded as a new history entry, so nothing lies ahead and back returns
            // to the subdirectory.
            l_up.Execute(null);
            Assert.Same(l_root, manager.currentDirectory);
            Assert.False(manager.isGoForwardPossible);

            manager.goBack();
            Assert.Same(l_root.directories[0], manager.currentDirectory);
            Assert.True(manager.isGoForwardPossible);
            manager.goForeward();
            Assert.Same(l_root, manager.currentDirectory);
            // The history is now root, directories[0], root. Two steps back from the last entry
            // land on the first root, where no further back step exists.
            manager.goBack();
            manager.goBack();
            Assert.Same(l_root, manager.currentDirectory);
            Assert.False(manager.isGoBackPossible);

            // Opening a directory drops the entries ahead.
            manager.openDirectory(l_root.directories[1]);
            Assert.False(manager.isGoForwardPossible);
            // Back from directories[1] returns to the root it was opened from.
            manager.goBack();
            Assert.Same(l_root, manager.currentDirectory);
        }

        [Fact]
        public void LoadDefaultsSetsTheFactoryValues()
        {
            manager.loadFile(EXAMPLE);
            // loadDefaults keeps the module but puts values back to their defaults (Address 3 to
            // 1, X1 3.5 to 0). Unlike a new file, this marks the project modified.
            manager.loadDefaults();
            Assert.Equal("1", value("Address"));
            Assert.Equal("0", value("SO1"));
            Assert.Equal("0", value("X1"));
            Assert.True(manager.isModified());
        }

        [Fact]
        public void ConvertVersionRunsTheModuleConvertActionAndTheCommandOffersOnlyOtherVersions()
        {
            manager.loadFile(EXAMPLE);
            CConvertVersionCommand l_command = new CConvertVersionCommand();
            // The example is at version 110 and the module offers another version, so the command
            // is available.
            Assert.True(l_command.CanExecute(null));
            // A subdirectory is opened first so the test can show that conversion resets
            // navigation to the root with no back history.
            manager.openDirectory(CProgramm.database.currentTreeTable.rootNode.directories[0]);

            bool l_bSuccess, l_bValuesChanged, l_bVersionChanged;
            manager.convertVersion(120, out l_bSuccess, out l_bValuesChanged, out l_bVersionChanged);
            Assert.True(l_bSuccess && l_bValuesChanged && l_bVersionChanged);
            Assert.Equal(120, CProgramm.database.versionNr);
            Assert.True(manager.isModified());
            Assert.Same(CProgramm.database.currentTreeTable.rootNode, manager.currentDirectory);
            Assert.False(manager.isGoBackPossible);

            // A module with one version offers nothing to convert to.
            newProject("Part005Test", 1);
            // The command checks the current database each time it is asked. That database is now
            // the test module, which declares a single version.
            Assert.False(l_command.CanExecute(null));
        }

        [Fact]
        public void AMenuEntryRunsItsModuleFunction()
        {
            newProject("Part005Test", 1);
            // Index 0 selects the first menu entry of the current module, the strDouble entry of
            // the test module.
            CMENUEntryExecuteCommand l_command = new CMENUEntryExecuteCommand(0);
            Assert.True(l_command.CanExecute(null));
            l_command.Execute(null);
            // P started at its default 4, and doubleValue doubled it.
            Assert.Equal("8", value("P"));
        }

        [Fact]
        public void ANewProjectGetsTheLanguageChosenForTheProgram()
        {
            // Set before newProject, because the project takes the manager's language when it is
            // created.
            manager.language = "de";
            try
            {
                newProject("Part005Test", 1);
                Assert.Equal("de", CProgramm.database.language);
            }
            finally
            {
                // Restored to null so that later tests on the shared manager create projects
                // without this language.
                manager.language = null;
            }
        }
    }
}
