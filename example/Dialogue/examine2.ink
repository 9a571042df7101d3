Someone carved two names into the bench.
-> END
