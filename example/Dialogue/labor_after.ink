The statue looks out over the yard again.
-> END
