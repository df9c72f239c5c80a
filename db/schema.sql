-- The account table that StartSceneManager and LobbySceneManager read and write.
CREATE DATABASE IF NOT EXISTS user;
USE user;
CREATE TABLE IF NOT EXISTS user (
    account VARCHAR(64) NOT NULL PRIMARY KEY,
    password VARCHAR(64) NOT NULL,
    recentScore1 INT NOT NULL DEFAULT 0,
    recentScore2 INT NOT NULL DEFAULT 0,
    recentScore3 INT NOT NULL DEFAULT 0,
    recentScore4 INT NOT NULL DEFAULT 0,
    recentScore5 INT NOT NULL DEFAULT 0
);
