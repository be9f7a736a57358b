using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Controlls the tournament countdown timer.
/// When this reaches zero, ask the server if the tournament is ready to be claimed.
/// </summary>
public class TournamentController : MSingleton<TournamentController>
{
    public Action<TimeSpan> onTournamentTimerUpdated;

    // defines the time remeining until the end of the tournament
    private TimeSpan timeToFinishTournament;

    public override void Awake()
    {
        base.Awake();
        GlobalMessenger.OnTournamentDataDownloaded += this.OnTournamentDataDownloaded;
    }

    private void OnTournamentDataDownloaded(GetTournamentResponseData o)
    {
        if (!o.succes)
        {
            return;
        }

        this.StopCoroutine("Counter");
        if (o.current != null)
        {
            this.timeToFinishTournament = TimeSpan.FromSeconds(o.current.timeToFinishSeconds);
            this.StartCoroutine("Counter");
        }
    }

    private IEnumerator Counter()
    {
        while (this.timeToFinishTournament.TotalSeconds > 0)
        {
            yield return new WaitForSecondsRealtime(1);
            this.timeToFinishTournament = this.timeToFinishTournament.Subtract(TimeSpan.FromSeconds(1));

            //labels
            if (this.onTournamentTimerUpdated != null)
            {
                this.onTournamentTimerUpdated(this.timeToFinishTournament);
            }
        }

        //we done... now wait 3 more seconds for safety and ask the server if we are ready
        yield return new WaitForSeconds(3);
        Debug.LogError("Tournament Ready To Claim");

        // the time remaining hit 0, this may mean that the server is ready to end the tournament and no new data swere downloaded yet
        // this call will also make another request for tournament data(which means a check if the server updaed the tournament by now)
        GsController.GetTournamentData(null);
    }

    private void OnDestroy()
    {
        GlobalMessenger.OnTournamentDataDownloaded -= this.OnTournamentDataDownloaded;
    }
}
