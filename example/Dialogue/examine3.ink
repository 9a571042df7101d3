The names are almost gone now.
-> END
