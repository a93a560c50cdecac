/*
 * Keeps every job's state in a dictionary keyed by job name and mirrors it into a JSON file under
 * the installation path. The constructor loads the file once, and after that every Save rewrites
 * the whole file from memory. All access goes through a lock on the dictionary. States are copied
 * on the way in and on the way out, so callers never hold an instance that the store itself keeps.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Utilities.Jobs.State
{
    public class JobStateDAO
    {
        protected static readonly log4net.ILog LOG = log4net.LogManager.GetLogger(typeof(JobStateDAO));

        private readonly string jobStatesFilePath;
        private readonly IDictionary<string, JobState> states;

        public JobStateDAO(string installationPath)
        {
            jobStatesFilePath = installationPath + @"\JobStates.json";
            states = new Dictionary<string, JobState>();

            // A missing file leaves the store empty. A read or parse failure is only logged, so a
            // bad file does not make construction fail.
            ReadStatesInMemoryFromFile();
        }

        public JobState Get(string name)
        {
            lock (states)
            {
                // An unknown name is stored as a fresh IDLE state and written to disk at once.
                // Save re-enters this lock, which the same thread is allowed to do.
                if (!states.ContainsKey(name))
                {
                    Save(name, new JobState());
                }

                return new JobState(states[name]);
            }
        }

        public IDictionary<string, JobState> GetAll()
        {
            lock (states)
            {
                var result = new Dictionary<string, JobState>();

                foreach (var state in states)
                {
                    result.Add(state.Key, new JobState(state.Value));
                }
                return result;
            }
        }

        public JobState Save(string name, JobState state)
        {
            lock (states)
            {
                // The copy keeps the caller's object out of the cache. The caller gets back its
                // own instance, not the stored one.
                PutStateInMemory(name, new JobState(state));
                // A failed write is only logged, so memory can be ahead of the file until the next
                // successful Save.
                WriteStatesFromMemoryInFile();
                return state;
            }
        }

        private void PutStateInMemory(string name, JobState state)
        {
            if (!states.ContainsKey(name))
            {
                states.Add(name, state);
            }
            else
            {
                states[name] = state;
            }
        }

        private void PutAllStateInMemory(IDictionary<string, JobState> statesFromFile)
        {
            foreach (KeyValuePair<string, JobState> keyValuePair in statesFromFile)
            {
                PutStateInMemory(keyValuePair.Key, keyValuePair.Value);
            }
        }

        private void ReadStatesInMemoryFromFile()
        {
            try
            {
                if (File.Exists(jobStatesFilePath))
                {
                    string jsonStates = File.ReadAllText(jobStatesFilePath, Encoding.UTF8);
                    IDictionary<string, JobState> statesFromFile = JSonConverter.ConvertJSonToObject<IDictionary<string, JobState>>(jsonStates);
                    PutAllStateInMemory(statesFromFile);
                }
            }
            catch (Exception e)
            {
                LOG.Error("Unexpected error while reading " + jobStatesFilePath + ": " + e.Message, e);
            }
        }

        private void WriteStatesFromMemoryInFile()
        {
            try
            {
                string json = JSonConverter.ConvertObjectToJSon(states);
                LOG.Debug("Writing states in file : " + json);
                File.WriteAllText(jobStatesFilePath, json, Encoding.UTF8);
            }
            catch (Exception e)
            {
                LOG.Error("Unexpected error while writing " + jobStatesFilePath + ": " + e.Message, e);
            }
        }
    }
}
