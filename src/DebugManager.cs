/*
 * DebugNNet walks every neuron and each of its dependencies, feeding their origin species and
 * network id into one fresh NNetDebugData tally. SetDebugNeuron only stores a reference for other
 * code to read.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Counts a network's genes and where they came from, and keeps the neuron chosen for debugging.
/// </summary>
public class DebugManager : MonoBehaviour
{
    public BaseNeuron debugNeuron;

    public class NNetDebugData
    {
        public int totalGenomeCount;
        public IDictionary<string, int> speciesBreakdown = new Dictionary<string, int>();
        public IDictionary<string, int> botBreakdown = new Dictionary<string, int>();

        /// <summary>
        /// Each call adds one gene to the total and to both breakdowns; TryGetValue leaves the
        /// count at 0 for an unseen key, so its first sighting stores 1.
        /// </summary>
        public void Count(string species, string nNetId)
        {
            totalGenomeCount++;
            speciesBreakdown.TryGetValue(species, out int speciesCount);
            speciesBreakdown[species] = speciesCount + 1;
            botBreakdown.TryGetValue(nNetId, out int botCount);
            botBreakdown[nNetId] = botCount + 1;
        }
    }

    public NNetDebugData DebugNNet(NNet nNet)
    {
        NNetDebugData debugData = new NNetDebugData();
        foreach (BaseNeuron neuron in nNet.neurons.Values)
        {
            debugData.Count(neuron.origenSpecies, neuron.origenNNetId);
            foreach (NeuronDep dep in neuron.dependencies)
            {
                // A neuron with two dependencies adds three genes, so the total equals neurons
                // plus dependencies.
                debugData.Count(dep.origenSpecies, dep.origenNNetId);
            }
        }
        return debugData;
    }

    public void SetDebugNeuron(BaseNeuron neuron)
    {
        debugNeuron = neuron;
    }
}
