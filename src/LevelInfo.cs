/*
 * Registers itself with the game manager on Awake and spawns enemy waves: CreateNewWave steps
 * waveIndex forward and instantiates each entry's enemy count times at random points in the box
 * between leftBack and rightForward. AddEnemy raises EnemyCount and KillOneEnemy lowers it during
 * play, starting the next wave at the wave's minCount and ending the game once no enemies remain
 * after the last wave or timeout.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelInfo : MonoBehaviour
{
    public Transform leftBack;
    public Transform rightForward;
    public Transform centerWall;
    public List<Wave> waves;
    private int EnemyCount;
    /// <summary>
    /// Starts at -1 so the first CreateNewWave moves to wave 0; KillOneEnemy reads
    /// waves[waveIndex], so it expects a wave to have started.
    /// </summary>
    private int waveIndex =-1;


    #region 结构体 波次
    
    [Serializable]
    public struct WaveEnemy
    {
        public Enemy enemy;
        public int count;
    }
    [Serializable]
    public struct Wave
    {
        public List<WaveEnemy> enemies;
        public int minCount;
    }

    #endregion

    private void Awake()
    {
        GameManager.Instance.SetLevelInfo(this);
    }

    private void Update()
    {
        
    }

    #region 添加谈兵数目

    public void AddEnemy()
    {
        EnemyCount++;
    }

    #endregion

    #region 获取下一波敌人
    
    public void CreateNewWave()
    {
        // Once the last wave has spawned, further calls have no effect.
        if (waveIndex < waves.Count - 1)
        {
            waveIndex++;
            for (int i = 0; i < waves[waveIndex].enemies.Count; i++)
            {
                for (int j = 0; j < waves[waveIndex].enemies[i].count; j++)
                {
                    CreateEnemy(waves[waveIndex].enemies[i].enemy);
                }
            }
        }

    }

    private void CreateEnemy(Enemy _enemy)
    {
        Instantiate(_enemy, ChooseARandomPoint(), _enemy.transform.rotation);
    }

    private Vector3 ChooseARandomPoint()
    {
        // Float bounds place x and z inside the box; the int overload used for y gives a whole
        // number from 25 to 64, its upper bound being exclusive.
        return new Vector3()
        {
            x = UnityEngine.Random.Range(leftBack.position.x, rightForward.position.x),
            z = UnityEngine.Random.Range(leftBack.position.z, rightForward.position.z),
            y = UnityEngine.Random.Range(25, 65)
        };
    }
    #endregion

    #region 杀死一个谈兵判断
    
    public void KillOneEnemy()
    {
        if (GameManager.Instance.GameState == gameStates.playering)
        {
            EnemyCount -= 1;
            if (EnemyCount <= waves[waveIndex].minCount)
            {
                CreateNewWave();
            }

            if (EnemyCount <= 0)
            {
                if (waveIndex >= waves.Count - 1 || GameManager.Instance.timer <= 0)
                {
                    GameManager.Instance.TransToOverState();
                }

            }
        }
    }

    #endregion

    #region 迅速到达最后波次
    
    public void ToFinalWave()
    {
        // Set to one before the last so the following call lands on the final wave; with 5 waves
        // it becomes 3, then 4.
        waveIndex = waves.Count - 2;
        CreateNewWave();
    }

    #endregion
}
