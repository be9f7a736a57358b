/*
 * Runs automated play sessions for game balancing. StartSimulation shows the trigger object,
 * raises the static SIMULATOR flag and starts SimulationLoop, which passes each SimulationData
 * entry in turn to Simulate. For each run, Simulate starts a game through the main menu, waits the
 * configured minutes, records the session result and collected powerups, and kills the player
 * remotely. After all runs it logs totals and averages for the set. Initialize, called from Awake,
 * returns everything to the non-simulating state.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class Balancer : MSingleton<Balancer> {
    private const bool ENABLED = false;
    public List<SimulationData> simulations = new List<SimulationData>();
    private List<BalancerResult> _simulationResults = new List<BalancerResult>();
    public GameObject balanceTrigger;
    public GameObject startSimulationBtn;
    public static bool SIMULATOR = false;

    /// <summary>
    /// Combined multiplier for the running set: scoreMultiplayer 2 plus dailyBonusMultiplier 1
    /// gives 3. It is copied into each BalancerResult of that set.
    /// </summary>
    public int simulatedScoreMultiplier = 1;

    public UI_Panel_MainMenu menu;
    public PlayerController playerController;

    public int simulatedx2ScoreUpdateLvl = 0;

    public override void Awake() {
        base.Awake();
        this.Initialize();
    }

    private void Initialize() {
        this.balanceTrigger.SetActive(false);
        SIMULATOR = false;
        this.startSimulationBtn.SetActive(false);
    }

    public void StartSimulation() {
        this.balanceTrigger.SetActive(true);
        SIMULATOR = true;
        this.StartCoroutine("SimulationLoop");
    }

    private IEnumerator SimulationLoop() {
        foreach (SimulationData d in this.simulations) {
            Debug.Log("Starting Simulation ....");
            // Yielding the nested coroutine makes the loop wait until one set has finished all its
            // runs, so sets never overlap.
            yield return this.StartCoroutine("Simulate", d);
        }
    }

    private IEnumerator Simulate(SimulationData data) {
        // Results are reset for each set, so the averages logged below cover only this set's runs.
        this._simulationResults = new List<BalancerResult>();

        // SimulationData.time is in minutes, so a time of 1.5 gives a 90 second wait per run.
        float simulationTimeSec = data.time * 60;

        //set the basic coin and score multipliers(scoreMultiplayer + dailyBonus + swag multipler take from card added). Done just for the UI VFX
        this.simulatedScoreMultiplier = data.scoreMultiplayer + data.dailyBonusMultiplier;
        this.simulatedx2ScoreUpdateLvl = data.x2ScoreUpdateLevel;

        for (int i = 0; i < data.numberOfRuns; i++) {
            this.menu.OnButtonPlay();

            yield return new WaitForSeconds(simulationTimeSec);
            // The session result is read before the player is killed, while the stats still belong
            // to this run.
            var sessionResult = Fasade.Instance.sesionStats.GetSessionResult();
            this._simulationResults.Add(
                new BalancerResult(data.time, this.simulatedScoreMultiplier, sessionResult, Fasade.Instance.powerupManager.CollectedPowerups));

            this.playerController.BalancerKillRemotely();
            yield return new WaitForSeconds(3f); //just for visual puposes
        }

        Debug.LogError("-------------------- Simulation set results");

        // Each Sum is an integer total divided by a float count. With numberOfRuns of 0 the list
        // is empty and the averages come out as NaN.
        float avgScore = this._simulationResults.Sum(o => o.score) / (float)this._simulationResults.Count;
        float avgCoins = this._simulationResults.Sum(o => o.coins) / (float)this._simulationResults.Count;
        float avgPowerups = this._simulationResults.Sum(o => o.powerups) / (float)this._simulationResults.Count;
        float avgLolipops = this._simulationResults.Sum(o => o.lolipops) / (float)this._simulationResults.Count;
        float avgUniqueParts = this._simulationResults.Sum(o => o.uniqueParts) / (float)this._simulationResults.Count;

        Debug.LogError("T: " + data.time + " SM: " + (data.scoreMultiplayer + data.dailyBonusMultiplier));
        Debug.LogError("Lolipops: " + this._simulationResults.Sum(o => o.lolipops) + " Avg: " + avgLolipops);
        Debug.LogError("Unique parts: " + this._simulationResults.Sum(o => o.uniqueParts) + " Avg: " + avgUniqueParts);
        Debug.LogError("Avg Score: " + avgScore + "Avg Coin: " + avgCoins);
        Debug.LogError("--------------------");
    }
}

[System.Serializable]
public class SimulationData {
    public int dailyBonusMultiplier;
    public int x2ScoreUpdateLevel;
    public int numberOfRuns = 1;
    public float time = 1f;
    public int scoreMultiplayer = 2;
}

[System.Serializable]
public class BalancerResult {
    public float time;
    public int multiplier;
    public int score;
    public int coins;
    public int distance;
    public int powerups;
    public int lolipops;
    public int uniqueParts;

    public BalancerResult(float playTime, int scoreMultiplayer, SessionResult result, int powerups) {
        this.time = playTime;
        this.multiplier = scoreMultiplayer;
        this.score = (int)result.sessionScore;
        this.coins = result.sessionCoins.Value;
        this.distance = result.distance;
        this.powerups = powerups;
        this.lolipops = result.lolipops;
        this.uniqueParts = result.uniqueParts;
    }
}
